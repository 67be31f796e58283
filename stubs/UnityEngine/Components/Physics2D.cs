// Stand-in for Unity's 2D physics types (Rigidbody2D, the Collider2D family, Collision2D, Physics2D, LayerMask)
// and the 3D Collision/Collider types UniRx names. Nothing is simulated: bodies and colliders keep their fields,
// queries find nothing, and the host reports contacts with Physics2D.SendCollision/SendTrigger.
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public struct LayerMask
    {
        // Unity's built-in layers plus the ones the game names (as set in its project settings).
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "OnDraw", "Drawing" };

        public int value;

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        // -1 for a name no layer has, as in Unity.
        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public float gravityScale = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public Vector2 centerOfMass;

        public bool isKinematic
        {
            get => bodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    // Unity hands out copies of the point arrays; so does this.
    public class PolygonCollider2D : Collider2D
    {
        Vector2[] path = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        public Vector2[] points
        {
            get => (Vector2[])path.Clone();
            set => path = (Vector2[])value.Clone();
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        Vector2[] path = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        public Vector2[] points
        {
            get => (Vector2[])path.Clone();
            set => path = (Vector2[])value.Clone();
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    // A collision message's argument, seen from the object receiving it: gameObject/collider are the other one.
    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;
        readonly GameObject other;

        public Collision2D(GameObject hit, Vector2 point, Vector2 normal)
        {
            other = hit;
            collider = hit.GetComponent<Collider2D>();
            contacts = new[] { new ContactPoint2D { point = point, normal = normal } };
        }

        public GameObject gameObject => other;
        public Transform transform => other.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public enum CollisionPhase { Enter, Stay, Exit }

    public static class Physics2D
    {
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }

        // Queries: there is no physics world, so they find nothing.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => default;
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask) => 0;

        // Host API (not Unity's): the physics host's part. Sends OnCollision{phase}2D to both objects, each with a
        // Collision2D about the other. The contact is on a's circle collider toward b, else on b's toward a, else
        // halfway between them; each side's normal points from the other object toward it.
        public static void SendCollision(GameObject a, GameObject b, CollisionPhase phase = CollisionPhase.Enter)
        {
            Vector2 pa = a.transform.position, pb = b.transform.position;
            CircleCollider2D ca = a.GetComponent<CircleCollider2D>(), cb = b.GetComponent<CircleCollider2D>();
            Vector2 point = ca != null ? SurfacePoint(ca, pb) : cb != null ? SurfacePoint(cb, pa) : Vector2.Lerp(pa, pb, 0.5f);
            Vector2 n = (pa - pb).normalized;
            a.SendMessage("OnCollision" + phase + "2D", new Collision2D(b, point, n), SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnCollision" + phase + "2D", new Collision2D(a, point, -n), SendMessageOptions.DontRequireReceiver);
        }

        // Host API (not Unity's): sends OnTrigger{phase}2D to both objects, each with the other's Collider2D.
        public static void SendTrigger(GameObject a, GameObject b, CollisionPhase phase = CollisionPhase.Enter)
        {
            a.SendMessage("OnTrigger" + phase + "2D", b.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnTrigger" + phase + "2D", a.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
        }

        static Vector2 SurfacePoint(CircleCollider2D c, Vector2 toward)
        {
            Vector3 s = c.transform.lossyScale;
            Vector2 center = c.transform.TransformPoint(c.offset);
            return center + (toward - center).normalized * c.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }
    }

    // 3D physics: UniRx's triggers name these types only.
    public class Collider : Component
    {
    }

    public class Collision
    {
    }
}
