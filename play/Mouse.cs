// The start program's part (the engine's): OnMouse* messages to the collider under the pointer, as
// Unity sends them from its input loop; only after a command has placed the pointer.
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Play
{
    public static class Mouse
    {
        /// <summary>
        /// Tick does nothing until this is set true; Reset clears it again, so each boot waits for
        /// a command to place the pointer before any OnMouse message is sent.
        /// </summary>
        public static bool placed;
        static GameObject over, pressed;

        /// <summary>
        /// Clearing both objects means a fresh boot never sends OnMouseExit or OnMouseUp to an
        /// object from an earlier scene.
        /// </summary>
        public static void Reset()
        {
            placed = false;
            over = pressed = null;
        }

        public static void Tick(float scaled, float unscaled)
        {
            var cam = Camera.main;
            if (!placed || cam == null)
            {
                return;
            }
            // The pointer goes to world space here; Holds later drops the z when it casts the
            // local point to Vector2.
            var hit = Under(cam.ScreenToWorldPoint(Input.mousePosition));
            // Exit goes to the old object before Enter goes to the new one, and Over then goes to
            // whichever object is now under the pointer.
            if (hit != over)
            {
                Send(over, "OnMouseExit");
                over = hit;
                Send(over, "OnMouseEnter");
            }
            Send(over, "OnMouseOver");
            // Drag sits in the else branch, so it is not sent on the frame of the press; pressing
            // over empty space leaves pressed null, and Send ignores the drags.
            if (Input.GetMouseButtonDown(0) && over != null)
            {
                pressed = over;
                Send(pressed, "OnMouseDown");
            }
            else if (Input.GetMouseButton(0))
            {
                Send(pressed, "OnMouseDrag");
            }
            if (Input.GetMouseButtonUp(0) && pressed != null)
            {
                Send(pressed, "OnMouseUp");
                // UpAsButton only follows when the release happens over the same object that took
                // the press.
                if (pressed == over)
                {
                    Send(pressed, "OnMouseUpAsButton");
                }
                pressed = null;
            }
        }

        static void Send(GameObject go, string message)
        {
            if (go != null && go.activeInHierarchy)
            {
                // DontRequireReceiver lets objects without a handler for the message take it
                // without an error.
                go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>The last enabled collider holding the point; the message goes to its body's object.</summary>
        static GameObject Under(Vector3 world)
        {
            // No depth sorting is done: among all colliders that hold the point, the last one in
            // FindObjectsOfType's order wins.
            var hit = Object.FindObjectsOfType<Collider2D>().LastOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && Holds(c, world));
            if (hit == null)
            {
                return null;
            }
            // As with compound bodies, a collider under a Rigidbody2D reports the body's object
            // rather than its own.
            var body = hit.GetComponentInParent<Rigidbody2D>();
            return body != null ? body.gameObject : hit.gameObject;
        }

        static bool Holds(Collider2D c, Vector3 world)
        {
            // The point is made local, so the transform's scale and rotation are already taken
            // out; for example, a box of size (2, 0.3) holds the local point (0.9, 0.1), since 0.9
            // <= 1 and 0.1 <= 0.15.
            Vector2 p = (Vector2)c.transform.InverseTransformPoint(world) - c.offset;
            switch (c)
            {
                case BoxCollider2D box:
                    return Mathf.Abs(p.x) <= box.size.x / 2 && Mathf.Abs(p.y) <= box.size.y / 2;
                case CircleCollider2D circle:
                    return p.magnitude <= circle.radius;
                default:
                    // Any other collider shape is tested as a unit square around its offset.
                    return Mathf.Abs(p.x) <= 0.5f && Mathf.Abs(p.y) <= 0.5f;
            }
        }
    }
}
