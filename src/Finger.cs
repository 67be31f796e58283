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
      // delayTime, and that error, not a value, starts the finger; a later true means the player
      // draws, so the finger of Start does not come.
      var boolObservable = isDrawing.prop
        .Where(b => b == true)
        .Skip(1)
        .Timeout(System.TimeSpan.FromSeconds(delayTime));
        
        
        boolObservable.Subscribe(_ => StopAllCoroutines(), ex => FingerMove())
            .AddTo(this);
    }

    private void FingerMove()
    {
        // Start and the timeout may both come at delayTime: a finger already moving is not started again.
        if (finger.activeSelf)
        {
            return;
        }
        finger.SetActive(true);
        // The tween id "finger" lets OnDestroy kill it; with a Yoyo loop an even moveTimes ends
        // back at the start position.
        finger.GetComponent<RectTransform>().DOAnchorPos(targetposition, moveDuration).SetId("finger").SetEase(easeMode).SetLoops(moveTimes, LoopType.Yoyo)
                .OnComplete(() => finger.SetActive(false));

        // Disposed with this object.
        hintButton.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(0.5f))
           .Subscribe(_ => finger.SetActive(false)).AddTo(this);
    }

    private void OnDestroy()
    {
        DOTween.Kill("finger");
    }
    
}
