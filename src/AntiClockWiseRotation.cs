/*
 * Outside the level editor, spins the object endlessly about its local z axis, adding 359 degrees
 * each loop of duration seconds.
 */
using UnityEngine;
using DG.Tweening;
using com.solrilia.minigame.editor;

public class AntiClockWiseRotation : MonoBehaviour
{
    public float duration;
    public Ease easeMode;

    // Start is called before the first frame update
    void Start()
    {
        if (LevelEditorManager.instance == null)
			AntiClockWise();
    }

    void AntiClockWise()
    {

        this.transform.DORotate(Vector3.forward * 359, duration, RotateMode.LocalAxisAdd).SetEase(easeMode).SetLoops(-1);
    }
}
