// Stands in for DOTween Pro's DOTweenAnimation: an inspector-set tween of its own object (scale), made in
// Awake and played at once. It is never auto-killed, so DORestart can always rewind it to the values it
// started from.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Scale }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.Scale;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isIndependentUpdate;
        public Vector3 endValueV3 = Vector3.one;

        Tween tween;

        void Awake()
        {
            Create();
        }

        void OnDestroy() => tween?.Kill();

        void Create()
        {
            Transform t = transform;
            Vector3 end = endValueV3;
            Tweener tw = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Scale:
                    tw = t.DOScale(end, duration);
                    break;
            }
            if (tw == null)
            {
                return;
            }
            tw.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetUpdate(isIndependentUpdate).SetAutoKill(false);
            tween = tw;
        }

        public void DORestart()
        {
            if (tween == null)
            {
                Create();
            }
            tween?.Restart();
        }

        public void DOPlay()
        {
            if (tween == null)
            {
                Create();
            }
            tween?.Play();
        }

        public void DOPause() => tween?.Pause();
    }
}
