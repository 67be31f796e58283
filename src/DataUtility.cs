using System.IO;
using UnityEngine;

/// <summary>
/// Fills a settings object from StreamingAssets/&lt;type name&gt;.json, e.g. LevelDataList.json.
/// </summary>
public static class DataUtility<T>
{
    public static void LoadSettingsFromJSON(T settings)
    {
        string path = Path.Combine(Application.streamingAssetsPath, typeof(T).Name + ".json");
        if (!File.Exists(path))
        {
            Debug.LogWarning("No settings file " + path);
            return;
        }
        JsonUtility.FromJsonOverwrite(File.ReadAllText(path), settings);
    }
}
