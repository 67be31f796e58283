/*
 * Outside the level editor, swings the object back and forth about its z axis forever using yoyo
 * loops.
 */
using UnityEngine;
using DG.Tweening;
using com.solrilia.minigame.editor;

public class SwingBall : MonoBehaviour
{
    public Ease easeMode;
    public GameStatus gameStatus;

    public float targetRotation;
    public float durationTime;

    void Start()
    {
        if (LevelEditorManager.instance == null)
			SwingRotation();
    }
    
    //通过已经知道目标状态 角度转变为-45  
    void SwingRotation()
    {
        // Mirrors the start angle: a start of 45 degrees gives 315, which is -45, so the fast
        // rotation swings between +45 and -45.
        targetRotation = 360 - transform.rotation.eulerAngles.z;

            transform.DORotate(Vector3.forward * targetRotation, durationTime, RotateMode.Fast).SetEase(easeMode).SetLoops(-1, LoopType.Yoyo);
		
    }
    

   
}
