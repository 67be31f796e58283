/*
 * Hides the effect object when a level editor instance exists at Awake, and otherwise leaves it
 * unchanged.
 */
using UnityEngine;
using com.solrilia.minigame.editor;
/// <summary>
/// 此类控制特效在编辑器中是否显示
/// </summary>
public class ShowEffect : MonoBehaviour
{
    public GameObject effect;
  private  void Awake()
    {
        if(LevelEditorManager.instance != null)
        {
            //在 关卡编辑器中
            effect.SetActive(false);
        }
    }
}
