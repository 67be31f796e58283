/*
 * In the level editor, makes the effect's rigidbody kinematic so it stays put; any value emitted
 * by drawEndValue switches it back to dynamic.
 */
using UnityEngine;
using UniRx;
using com.solrilia.minigame.editor;

/// <summary>
/// 关卡编辑器中将重力效果编辑器变成kinematic类型
/// </summary>
public class ChangeKinematicInEditor : MonoBehaviour
{
    public UnitValue drawEndValue;
    public Rigidbody2D effect;
    private void Awake()
    {
        // The subscription is tied to this component's lifetime through AddTo.
        drawEndValue.prop.Subscribe(_ => { effect.isKinematic = false; }).AddTo(this);
        if (LevelEditorManager.instance != null)
        {
            Debug.Log("leveleidtor");
            effect.isKinematic = true;
        }

    }
}
