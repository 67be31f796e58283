using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a moving finger on the hint button when the player has not drawn within delayTime.
/// </summary>
public class Finger : MonoBehaviour
{
    public Button hintButton;
    public GameObject finger;
    public BoolValue isDrawing;

    public float delayTime;     //time to appear
    public float moveDuration;  //duration of each move
    public int moveTimes;       //moves numbers
    public Vector2 targetposition; //move direction and length
    public Ease easeMode;       //the easemode of each move, just change it in inspector 

    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(delayTime);
        if (hintButton.enabled == true)
        {
            FingerMove();
        }
    }

    private void Awake()
    {
      // Skip(1) discards the first true. Timeout raises an error if no later true comes within
      // delayTime, and that error, not a value, starts the finger.
      var boolObservable = isDrawing.prop
        .Where(b => b == true)
        .Skip(1)
        .Timeout(System.TimeSpan.FromSeconds(delayTime));
        
        
        boolObservable.Subscribe(_ => {}, ex => FingerMove())
            .AddTo(this);
    }

    private void FingerMove()
    {
        finger.SetActive(true);
        // The tween id "finger" lets OnDestroy kill it; with a Yoyo loop an even moveTimes ends
        // back at the start position.
        finger.GetComponent<RectTransform>().DOAnchorPos(targetposition, moveDuration).SetId("finger").SetEase(easeMode).SetLoops(moveTimes, LoopType.Yoyo)
                .OnComplete(() => finger.SetActive(false));

        // This subscription has no AddTo, so it lives past this object; each FingerMove call adds
        // one more.
        hintButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(0.5f))
           .Subscribe(_ => finger.SetActive(false));
    }

    private void OnDestroy()
    {
        DOTween.Kill("finger");
    }
    
}
