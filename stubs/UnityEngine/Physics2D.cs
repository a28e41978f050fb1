// Stand-in for Unity's 2D physics: Rigidbody2D and colliders hold their state and nothing moves by itself (no
// simulation); Physics2D's queries test the axis-aligned bounds of active, enabled colliders; LayerMask names a fixed
// table of layers. Contacts come from the host (not a Unity API): Physics2D.Touch / Leave send the trigger or collision
// Enter and Exit messages, and the Stay ones once per fixed step while the contact lasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    public partial class Rigidbody2D : Component
    {
        RigidbodyType2D type = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public RigidbodyConstraints2D constraints;

        public RigidbodyType2D bodyType
        {
            get { return type; }
            // The velocity is written to zero only when the type becomes Static; Kinematic keeps
            // it.
            set { type = value; if (value == RigidbodyType2D.Static) velocity = Vector2.zero; }
        }

        public bool isKinematic
        {
            get { return type == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        /// <summary>Changes the velocity at once: an impulse by force/mass, a force by force/mass over one fixed step.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (type != RigidbodyType2D.Dynamic) return;
            // In Force mode this writes force / mass × fixedDeltaTime into the velocity at once,
            // so a read right after the call already sees it. Unity keeps the force until its next
            // simulation step, and the velocity read right after the call is unchanged. For
            // example, a force of (10, 0) on mass 2, with a step of 0.02, adds (0.1, 0).
            velocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
    }

    public class PhysicsMaterial2D : Object { }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        /// <summary>Half the shape's size in the object's own space.</summary>
        internal virtual Vector2 HalfSize { get { return Vector2.zero; } }

        /// <summary>The world box around the shape, through the transform's position, rotation and scale.</summary>
        public virtual Bounds bounds
        {
            get
            {
                Vector2 h = HalfSize;
                var corners = new[] { new Vector2(-h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, -h.y), h }
                    .Select(c => transform.TransformPoint(offset + c)).ToArray();
                Vector3 lo = new Vector3(corners.Min(p => p.x), corners.Min(p => p.y), corners.Min(p => p.z));
                Vector3 hi = new Vector3(corners.Max(p => p.x), corners.Max(p => p.y), corners.Max(p => p.z));
                return new Bounds((lo + hi) / 2f, hi - lo);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 HalfSize { get { return size / 2f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
                return new Bounds(transform.TransformPoint(offset), new Vector3(2 * r, 2 * r, 0));
            }
        }
    }

    public class AreaEffector2D : Behaviour
    {
        public float forceMagnitude;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Names that are not in this table, including layers 9 and above, give -1 from
        /// NameToLayer.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "laser" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
    }

    public static class Physics2D
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>The first collider along the ray, by its bounds; a collider holding the origin is hit at distance 0.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, distance, layerMask).FirstOrDefault();
        }

        /// <summary>Every collider that a circle (taken as its square) meets when swept along the direction, nearest first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, distance, layerMask).ToArray();
        }

        /// <summary>Every collider whose bounds meet the box (its bounds when turned by angle degrees).</summary>
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            float a = angle * Mathf.Deg2Rad, c = Math.Abs((float)Math.Cos(a)), s = Math.Abs((float)Math.Sin(a));
            Vector2 h = new Vector2(c * size.x + s * size.y, s * size.x + c * size.y) / 2f;
            return Colliders(layerMask).Where(col =>
            {
                Bounds b = col.bounds;
                return point.x - h.x <= b.max.x && point.x + h.x >= b.min.x && point.y - h.y <= b.max.y && point.y + h.y >= b.min.y;
            }).ToArray();
        }

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return PlayerLoop.LiveObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled);
        }

        static IEnumerable<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D col in Colliders(layerMask))
            {
                Bounds b = col.bounds;
                Vector2 lo = (Vector2)b.min - new Vector2(radius, radius), hi = (Vector2)b.max + new Vector2(radius, radius);
                float tMin = 0f, tMax = distance;
                bool miss = false;
                for (int axis = 0; axis < 2 && !miss; axis++)
                {
                    float o = origin[axis], v = d[axis];
                    if (Math.Abs(v) < 1e-6f) { miss = o < lo[axis] || o > hi[axis]; continue; }
                    float t1 = (lo[axis] - o) / v, t2 = (hi[axis] - o) / v;
                    tMin = Math.Max(tMin, Math.Min(t1, t2));
                    tMax = Math.Min(tMax, Math.Max(t1, t2));
                    miss = tMin > tMax;
                }
                if (miss) continue;
                Vector2 at = origin + d * tMin;
                hits.Add(new RaycastHit2D { collider = col, distance = tMin, point = new Vector2(Mathf.Clamp(at.x, lo.x + radius, hi.x - radius), Mathf.Clamp(at.y, lo.y + radius, hi.y - radius)) });
            }
            return hits.OrderBy(h => h.distance);
        }

        // ---- contacts from the host (not a Unity API) ----

        class Contact { public Collider2D a, b; public bool trigger; }
        static readonly List<Contact> contacts = new List<Contact>();

        static Physics2D() { PlayerLoop.FixedStepEnded += SendStay; }

        static Collider2D FirstCollider(GameObject go)
        {
            return go.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled)
                ?? go.GetComponentsInChildren<Collider2D>().FirstOrDefault(c => c.enabled);
        }

        static Contact Find(Collider2D a, Collider2D b)
        {
            return contacts.FirstOrDefault(c => (c.a == a && c.b == b) || (c.a == b && c.b == a));
        }

        /// <summary>Host entry: the two objects start touching (their first enabled colliders): trigger or collision Enter on both sides.</summary>
        public static void Touch(GameObject a, GameObject b)
        {
            Collider2D ca = FirstCollider(a), cb = FirstCollider(b);
            if (ca == null || cb == null) { Debug.LogWarning("touch: no enabled Collider2D on " + (ca == null ? a : b).name); return; }
            if (Find(ca, cb) != null) return;
            var contact = new Contact { a = ca, b = cb, trigger = ca.isTrigger || cb.isTrigger };
            contacts.Add(contact);
            Deliver(contact, "Enter");
        }

        /// <summary>Host entry: the two objects stop touching: trigger or collision Exit on both sides.</summary>
        public static void Leave(GameObject a, GameObject b)
        {
            Collider2D ca = FirstCollider(a), cb = FirstCollider(b);
            Contact contact = ca == null || cb == null ? null : Find(ca, cb);
            if (contact == null) { Debug.LogWarning("leave: " + a.name + " and " + b.name + " are not touching"); return; }
            contacts.Remove(contact);
            Deliver(contact, "Exit");
        }

        static void SendStay()
        {
            // A contact whose collider has been disabled, deactivated or destroyed is dropped here
            // with no Exit message. Unity, with its default callbacksOnDisable setting, sends Exit
            // in that case.
            contacts.RemoveAll(c => !Live(c.a) || !Live(c.b));
            foreach (Contact c in contacts.ToArray()) Deliver(c, "Stay");
        }

        static bool Live(Collider2D c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Deliver(Contact c, string phase)
        {
            if (c.trigger)
            {
                SendTo(c.a, "OnTrigger" + phase + "2D", c.b);
                SendTo(c.b, "OnTrigger" + phase + "2D", c.a);
                return;
            }
            Vector2 va = c.a.attachedRigidbody?.velocity ?? Vector2.zero, vb = c.b.attachedRigidbody?.velocity ?? Vector2.zero;
            SendTo(c.a, "OnCollision" + phase + "2D", new Collision2D { collider = c.b, otherCollider = c.a, relativeVelocity = vb - va });
            SendTo(c.b, "OnCollision" + phase + "2D", new Collision2D { collider = c.a, otherCollider = c.b, relativeVelocity = va - vb });
        }

        /// <summary>Sends a message to every component of the collider's object and of its Rigidbody2D's object.</summary>
        static void SendTo(Collider2D col, string message, object arg)
        {
            GameObject own = col.gameObject, body = col.attachedRigidbody?.gameObject;
            foreach (GameObject go in body == null || body == own ? new[] { own } : new[] { own, body })
                foreach (Component comp in go.GetComponents<Component>()) PlayerLoop.Send(comp, message, arg);
        }
    }
}
