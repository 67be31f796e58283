// Stands in for DOTween Pro's DOTweenAnimation: an inspector-set tween of its own object (move, rotate,
// scale or fade), made in Awake, played at once if autoPlay. It is never auto-killed, so DORestart can
// always rewind it to the values it started from.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade }

    public class DOTweenAnimation : MonoBehaviour
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.Scale;
        public float duration = 1, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public string id = "";
        public bool isIndependentUpdate, autoPlay = true;
        public Vector3 endValueV3 = Vector3.one;
        public float endValueFloat;

        Tween tween;

        void Awake()
        {
            Create();
            if (!autoPlay)
            {
                tween?.Pause();
            }
        }

        void OnDestroy() => tween?.Kill();

        void Create()
        {
            Transform t = transform;
            Vector3 end = endValueV3;
            Tweener tw = null;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    tw = t.DOMove(end, duration);
                    break;
                case DOTweenAnimationType.LocalMove:
                    tw = ShortcutExtensions.Make(t, duration, () =>
                    {
                        Vector3 a = t.localPosition;
                        return x => t.localPosition = a + (end - a) * x;
                    });
                    break;
                case DOTweenAnimationType.Rotate:
                    tw = t.DORotate(end, duration);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    tw = ShortcutExtensions.Make(t, duration, () =>
                    {
                        Vector3 a = t.localEulerAngles;
                        return x => t.localEulerAngles = a + (end - a) * x;
                    });
                    break;
                case DOTweenAnimationType.Scale:
                    tw = t.DOScale(end, duration);
                    break;
                case DOTweenAnimationType.Fade:
                    Graphic g = GetComponent<Graphic>();
                    SpriteRenderer s = GetComponent<SpriteRenderer>();
                    tw = g != null ? g.DOFade(endValueFloat, duration) : s != null ? s.DOFade(endValueFloat, duration) : null;
                    break;
            }
            if (tw == null)
            {
                return;
            }
            tw.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetUpdate(isIndependentUpdate).SetAutoKill(false);
            if (!string.IsNullOrEmpty(id))
            {
                tw.SetId(id);
            }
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
