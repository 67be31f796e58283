/*
 * Lazily created singleton around the Java FirebaseManager: the first GetInstance call builds it
 * and fetches the manager for the current activity. Its getters fall back to false or string.Empty
 * when the manager is missing or returns nothing.
 */
using UnityEngine;

public class FireBaseController
{
    public static FireBaseController INSTANCE { get; private set; }
    public static FireBaseController GetInstance()
    {
        if (null == INSTANCE)
        {
            // Init runs only in this constructor, so if the lookup leaves firebaseManager null, it
            // stays null for the rest of the session.
            INSTANCE = new FireBaseController();
        }
        return INSTANCE;
    }
    private AndroidJavaObject firebaseManager;

    private FireBaseController()
    {
        Init();
    }

    private void Init()
    {
        using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject context = unity.GetStatic<AndroidJavaObject>("currentActivity"))
        using (var firebaseManagerClass = new AndroidJavaClass("com.privacy.sdk.FirebaseManager"))
        {
            firebaseManager = firebaseManagerClass.CallStatic<AndroidJavaObject>("getInstance", context);
        }
    }

    /// <summary>
    /// FireBase初始化是否成功
    /// </summary>
    /// <returns></returns>
    public bool IsRemoteConfigInitSuccessful()
    {
        bool hasManager = null != firebaseManager;
        // A null manager is not called, so it answers false.
        bool reslut = hasManager && firebaseManager.Call<bool>("isRemoteConfigActivateFetched");
        Debug.Log(string.Format("FireBase Init hasManager={0},reslut={1}", hasManager, reslut));
        return hasManager && reslut;
    }

    /// <summary>
    /// 获取fireBase服务器上对应key的配置
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string GetRemoteConfig(string key)
    {
        string result = string.Empty;
        if (null != firebaseManager)
        {
            result = firebaseManager.Call<string>("getRemoteConfig", key);
        }

        // Null and empty both collapse to string.Empty, so callers test a single value for "no
        // config".
        if (null == result || result == string.Empty)
        {
            return string.Empty;
        }

        return result;
    }

    /// <summary>
    /// 获取本地有配置配置的文件，如果没有就返回空字符串string.Empty
    /// </summary>
    /// <returns></returns>
    public string GetInitConfig()
    {
        string result = string.Empty;
        if (null != firebaseManager)
        {
            // Same fallback as GetRemoteConfig: a missing manager and an empty answer both give
            // string.Empty.
            result = firebaseManager.Call<string>("getInitConfig");
        }

        if (null == result || result == string.Empty)
        {
            return string.Empty;
        }

        return result;
    }
}
