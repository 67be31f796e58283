/*
 * Enables the selection trigger collider only when a level editor instance exists.
 */
using UnityEngine;
using com.solrilia.minigame.editor;
public class ShowTriggerInEditor : MonoBehaviour
{
   public Collider2D selectTrigger;
	private void Awake()
	{
		if(LevelEditorManager.instance != null)
        {
			selectTrigger.enabled = true;
        }

	}

}
