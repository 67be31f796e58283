using DG.Tweening;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Like Finger, but it always starts after delayTime, with no drawing or button-state check.
/// </summary>
public class SpinFinger : MonoBehaviour
{
    public GameObject finger;
    public float delayTime;     //time to appear
    public float moveDuration;  //duration of each move
    public int moveTimes;       //moves numbers
    public Vector2 targetposition; //move direction and length
    public Ease easeMode;       //the easemode of each move, just change it in inspector 
    public Button freeSpinButton;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(delayTime);
        FingerMove();
    }

    private void FingerMove()
    {
        finger.SetActive(true);
        // It shares the "finger" id with Finger, so OnDestroy in either one kills both fingers'
        // tweens.
        finger.GetComponent<RectTransform>().DOAnchorPos(targetposition, moveDuration).SetId("finger").SetEase(easeMode).SetLoops(moveTimes, LoopType.Yoyo)
                .OnComplete(() => finger.SetActive(false));
        // Disposed with this object.
        freeSpinButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ => finger.SetActive(false)).AddTo(this);
    }

    private void OnDestroy()
    {
        DOTween.Kill("finger");

    }
}
