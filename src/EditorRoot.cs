/*
 * Keeps one EditorRoot alive across scene loads. The first instance marks the editor as on its
 * first run, fills the level list from JSON, then hands dataManager to InitFromDefault and
 * LoadConfig. Any later copy destroys its own GameObject.
 */
using UnityEngine;
using UniRx;

public class EditorRoot : MonoBehaviour
{
    public static EditorRoot Instance;
    public GameEditorValue gameEditorStatus;
    public DataManager dataManager;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
            gameEditorStatus.prop.Value = GameEditorStatus.FirstRun;
            Debug.Log("LoadSetting");
            DataUtility<LevelDataList>.LoadSettingsFromJSON(dataManager.levelDataList);

            DataManager.InitFromDefault(dataManager);
            DataManager.Instance.LoadConfig();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
