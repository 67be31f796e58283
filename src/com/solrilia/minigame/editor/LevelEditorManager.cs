using UnityEngine;
using UnityEngine.UI;

namespace com.solrilia.minigame.editor
{
    /// <summary>
    /// Marks the level editor scene (instance is null elsewhere) and shows messages to its user.
    /// </summary>
    public class LevelEditorManager : MonoBehaviour
    {
        public static LevelEditorManager instance;
        public Text hintText;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public void ShowHint(string message)
        {
            Debug.Log("[LevelEditor] " + message);
            if (hintText != null)
            {
                hintText.text = message;
            }
        }
    }
}
