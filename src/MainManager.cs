using UnityEngine;

/// <summary>
/// The game's persistent root in the Menu scene, EditorRoot's twin for play: the first instance
/// persists across scenes and loads settings and config once. Later copies destroy themselves.
/// </summary>
public class MainManager : MonoBehaviour
{
    public static MainManager Instance;
    public DataManager dataManager;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // Level list settings load before DataManager is initialised from defaults and its
            // config is loaded.
            DataUtility<LevelDataList>.LoadSettingsFromJSON(dataManager.levelDataList);
            DataManager.InitFromDefault(dataManager);
            DataManager.Instance.LoadConfig();
            AudioManager.ApplyMute();
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
