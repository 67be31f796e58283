// Stand-in for UnityEngine.Animator, AnimationCurve and AudioSource. The game only names animators and
// curves (UniRx has a reactive property of curves); sources play silently: a sound plays until stopped.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }

    public class AnimationCurve
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public bool loop;
        bool playing;

        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
