/*
 * Pops content to 110% size with an overshoot after 0.1 seconds, then settles to normal size over
 * 0.2 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class PopupEffect : MonoBehaviour
{
	protected void Show(Transform content)
    {
        var seq = DOTween.Sequence();
        seq.Append(content.DOScale(Vector3.one * 1.1f, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack));
        seq.Append(content.DOScale(Vector3.one, 0.2f));
    }
}
