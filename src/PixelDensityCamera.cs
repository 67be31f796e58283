/*
 * Sets the camera's orthographic size at start, in edit mode as well as play mode, and on narrower
 * screens fits it to a target width.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PixelDensityCamera : MonoBehaviour
{
    public int targetHeight = 960; // Target screen height
    public int targetWidth = 540; // Target screen width
    public float pixelsToUnits = 100;
    public float preferOthSize = 24.5f;


    private void Start()
    {
        ChangeOrthographicSize();
    }

    private void ChangeOrthographicSize()
    {
        GetComponent<Camera>().orthographicSize = preferOthSize;

        if ((float)Screen.width / Screen.height < 1.7f)
        {
            // Example: a 1080x1920 screen gives round(540/1080*1920) = 960 and a size of 960/100/2
            // = 4.8, while 1920x1080 (ratio 1.78) keeps preferOthSize.
            int width = Mathf.RoundToInt((float)targetWidth / Screen.width * Screen.height);

            GetComponent<Camera>().orthographicSize = (width / pixelsToUnits) / 2;
        }

    }
}
