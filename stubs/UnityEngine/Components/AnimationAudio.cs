// Stand-in for UnityEngine.Animator, AnimationCurve and AudioSource. An animator plays its default
// state's clip once from each enable, and the clip's events call methods by name on its object (the
// hit effect hides itself so); curves are only named (UniRx has a reactive property of curves);
// sources play silently: a sound plays until stopped.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public AnimationClip clip;
        float time;

        void OnEnable() => time = 0;

        void Update()
        {
            float from = time;
            time += Time.deltaTime;
            foreach (AnimationEvent e in clip?.events ?? new AnimationEvent[0])
            {
                if (e.time >= from && e.time < time)
                {
                    gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public class AnimationClip
    {
        public AnimationEvent[] events;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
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
