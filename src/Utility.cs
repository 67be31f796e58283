using System;
using System.Collections;
using System.IO;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// StreamingAssets access and screenshots.
/// </summary>
public static class Utility
{
    /// <summary>
    /// The URL of a StreamingAssets file (the name is taken as is, no extension added).
    /// </summary>
    public static string StreamingPath(string fileName)
    {
        string path = Application.streamingAssetsPath + "/" + fileName;
        // On Android the folder is already a jar: URL.
        return path.Contains("://") ? path : "file://" + path;
    }

    /// <summary>
    /// Reads the URL's text asynchronously: one value, then completion, or an error.
    /// </summary>
    public static IObservable<string> LoadFromPathWWW(string url)
    {
        return Observable.FromCoroutine<string>(observer => Load(url, observer));
    }

    private static IEnumerator Load(string url, IObserver<string> observer)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();
            if (!string.IsNullOrEmpty(request.error))
            {
                observer.OnError(new Exception(url + ": " + request.error));
                yield break;
            }
            observer.OnNext(request.downloadHandler.text);
            observer.OnCompleted();
        }
    }

    /// <summary>
    /// Writes the camera's part of the screen as a PNG; call it at the end of a frame.
    /// </summary>
    public static void SaveScreenShot(Camera cam, string path)
    {
        Rect rect = cam.pixelRect;
        Texture2D texture = new Texture2D((int)rect.width, (int)rect.height);
        texture.ReadPixels(rect, 0, 0);
        texture.Apply();
        File.WriteAllBytes(path, texture.EncodeToPNG());
    }
}
