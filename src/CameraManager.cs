using UnityEngine;

/// <summary>
/// Holds the scene's camera for views, coin canvases and screenshots.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;
    public Camera cam;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
