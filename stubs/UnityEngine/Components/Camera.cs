// Stand-in for UnityEngine.Camera: real orthographic screen-to-world maths (rotation included); nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;

        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / Mathf.Max(1, pixelHeight);
        public Rect pixelRect => new Rect(0f, 0f, pixelWidth, pixelHeight);

        // The enabled, active camera tagged "MainCamera" (the first one found).
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // Screen (0,0) is the view's bottom left, (width, height) its top right; z is the distance in front
        // of the camera. The view is 2 * orthographicSize high and aspect times that wide.
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = orthographicSize;
            var local = new Vector3((s.x / pixelWidth - 0.5f) * 2f * h * aspect, (s.y / pixelHeight - 0.5f) * 2f * h, s.z);
            return transform.position + transform.rotation * local;
        }
    }
}
