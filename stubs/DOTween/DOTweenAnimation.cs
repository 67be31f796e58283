// Stands in for DOTween Pro's DOTweenAnimation: a scale tween of its own object (to one, over a second), made in
// Awake and played at once unless autoPlay is off. It is never auto-killed, so DORestart can always rewind
// it to the values it started from.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public bool autoPlay = true;
        Tween tween;

        void Awake()
        {
            Create();
            if (!autoPlay)
            {
                tween.Pause();
            }
        }

        void OnDestroy() => tween?.Kill();

        void Create() => tween = transform.DOScale(Vector3.one, 1).SetAutoKill(false);

        public void DORestart()
        {
            if (tween == null)
            {
                Create();
            }
            tween.Restart();
        }

        public void DOPlay()
        {
            if (tween == null)
            {
                Create();
            }
            tween.Play();
        }

        public void DOPause() => tween?.Pause();
    }
}
