/*
 * Declares an empty component class with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
namespace com.solrilia.minigame.editor
{
    public class LevelEditorView : MonoBehaviour
    {
        
    }
}
