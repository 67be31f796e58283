/*
 * Outside the level editor, spins the object endlessly about its local z axis in the negative
 * direction, adding 359 degrees per loop.
 */
using UnityEngine;
using DG.Tweening;
using com.solrilia.minigame.editor;

public class ClockWiseRotation : MonoBehaviour
{
    public float duration;
    public Ease easeMode;
    // Start is called before the first frame update
    void Start()
    {
        if (LevelEditorManager.instance == null)
			ClockWise();
    }

    void ClockWise()
    {
		
			this.transform.DORotate(Vector3.back * 359, duration, RotateMode.LocalAxisAdd).SetEase(easeMode).SetLoops(-1);
		
		
    }
}
