/*
 * Empties hintBackground's fill over durationTime seconds, then hides this object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintJumpIn : MonoBehaviour
{
    public float durationTime;
    public Image hintBackground;
    private float timer;
    private float remainTime;

    void Awake()
    {
        timer = 0;
    }

    void LateUpdate()
    {
        timer += Time.deltaTime;
        remainTime = durationTime - timer;
        if (remainTime > 0)
        {
            // With durationTime 2, after 0.5 seconds the fill is 0.75.
            hintBackground.fillAmount = remainTime / durationTime;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
