// A stand-in for the Unity engine's physics: box colliders (3D and 2D) as world boxes, the raycasts the game makes
// (the 2D cast along z at a point, the 3D ray along +z) with layer masks, and OnTriggerEnter when trigger boxes
// start to overlap. Nothing moves by physics: the game only uses colliders for taps and triggers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        // As in Unity: the transform of the Rigidbody the collider belongs to, else the collider's own.
        public Transform transform
        {
            get { if (collider == null) return null; Rigidbody body = collider.attachedRigidbody; return body != null ? body.transform : collider.transform; }
        }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
        internal bool Counts { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        // Unset until read or written: a box added to an object with a renderer fits the renderer's bounds.
        bool fitted;
        Vector3 centerValue, sizeValue;
        public Vector3 center { get { Fit(); return centerValue; } set { Fit(); centerValue = value; } }
        public Vector3 size { get { Fit(); return sizeValue; } set { Fit(); sizeValue = value; } }

        void Fit()
        {
            if (fitted) return;
            fitted = true;
            sizeValue = Vector3.one;
            if (Physics.LocalRendererBox(this, out Vector3 c, out Vector3 s)) { centerValue = c; sizeValue = s; }
        }

        internal Bounds WorldBox { get { return Physics.WorldBox(transform, center, size); } }
    }

    public class Collider2D : Behaviour
    {
        internal bool Counts { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider2D : Collider2D
    {
        bool fitted;
        Vector2 offsetValue, sizeValue;
        public Vector2 offset { get { Fit(); return offsetValue; } set { Fit(); offsetValue = value; } }
        public Vector2 size { get { Fit(); return sizeValue; } set { Fit(); sizeValue = value; } }

        void Fit()
        {
            if (fitted) return;
            fitted = true;
            sizeValue = Vector2.one;
            if (Physics.LocalRendererBox(this, out Vector3 c, out Vector3 s)) { offsetValue = c; sizeValue = s; }
        }

        internal Bounds WorldBox { get { return Physics.WorldBox(transform, offset, new Vector3(size.x, size.y, 0f)); } }
    }

    public static class Physics
    {
        // The pairs of trigger boxes (by object id) that overlapped in the last step; gone colliders drop out.
        static HashSet<(int, int)> overlaps = new HashSet<(int, int)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (BoxCollider box in Live<BoxCollider>())
            {
                if (!box.Counts || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                if (!HitAlongZ(ray, box.WorldBox, out float distance) || distance > maxDistance) continue;
                if (found && distance >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = box, distance = distance, point = ray.GetPoint(distance) };
                found = true;
            }
            return found;
        }

        // The game's rays go straight into the screen (+z): a box is hit when the ray's x, y fall in it and its
        // front face lies ahead of the origin (a ray starting inside a box does not hit it, as in Unity).
        static bool HitAlongZ(Ray ray, Bounds b, out float distance)
        {
            Vector3 o = ray.origin, lo = b.min, hi = b.max;
            distance = lo.z - o.z;
            return ray.direction.z > 0f && o.x >= lo.x && o.x <= hi.x && o.y >= lo.y && o.y <= hi.y && distance >= 0f;
        }

        internal static void Simulate()
        {
            var boxes = Live<BoxCollider>().Where(b => b.Counts).ToList();
            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
                    if (!Overlap(a.WorldBox, b.WorldBox)) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    now.Add(key);
                    if (!overlaps.Contains(key)) entered.Add((a, b));
                }
            overlaps = now;
            foreach (var (a, b) in entered) { Enter(a, b); Enter(b, a); }
        }

        // Unity sends trigger messages to the collider's scripts, disabled ones too, and to its Rigidbody's object.
        static void Enter(Collider self, Collider other)
        {
            if (self.destroyed) return;
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed) Player.Send(mb, "OnTriggerEnter", other);
        }

        static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
        }

        internal static IEnumerable<T> Live<T>() where T : Component { return Player.FindObjects(typeof(T)).Cast<T>(); }

        // The world box of a local box: the bounding box of its eight corners through the transform (position,
        // rotation, scale), so a quarter turn about z swaps width and height.
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + size.x * ((i & 1) == 0 ? -0.5f : 0.5f), center.y + size.y * ((i & 2) == 0 ? -0.5f : 0.5f), center.z + size.z * ((i & 4) == 0 ? -0.5f : 0.5f));
                Vector3 w = t.TransformPoint(corner);
                lo = new Vector3(Mathf.Min(lo.x, w.x), Mathf.Min(lo.y, w.y), Mathf.Min(lo.z, w.z));
                hi = new Vector3(Mathf.Max(hi.x, w.x), Mathf.Max(hi.y, w.y), Mathf.Max(hi.z, w.z));
            }
            return new Bounds((lo + hi) * 0.5f, hi - lo);
        }

        // A collider added to an object with a renderer fits the renderer's box, in the object's local units.
        internal static bool LocalRendererBox(Component c, out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero; size = Vector3.one;
            Renderer r = c.gameObject.GetComponent<Renderer>();
            if (r == null) return false;
            Bounds b = r.bounds;
            if (b.size.x == 0f && b.size.y == 0f) return false;
            Vector3 s = c.transform.lossyScale;
            center = c.transform.InverseTransformPoint(b.center);
            size = new Vector3(Div(b.size.x, s.x), Div(b.size.y, s.y), Div(b.size.z, s.z));
            return true;
        }
        static float Div(float a, float b) { return b == 0f ? 0f : Mathf.Abs(a / b); }
    }

    public static class Physics2D
    {
        // The game casts along z at a point: every box containing the point is hit, in creation order.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            foreach (BoxCollider2D box in Physics.Live<BoxCollider2D>())
            {
                if (!box.Counts || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Bounds b = box.WorldBox;
                if (origin.x < b.min.x || origin.x > b.max.x || origin.y < b.min.y || origin.y > b.max.y) continue;
                hits.Add(new RaycastHit2D { collider = box, point = origin, distance = 0f });
            }
            return hits.ToArray();
        }

        // The top-most of the 2D hits by its renderer's sorting layer and order; without renderers, the first hit.
        internal static GameObject TopMost(RaycastHit2D[] hits)
        {
            GameObject best = null;
            int bestOrder = int.MinValue;
            foreach (RaycastHit2D hit in hits)
            {
                Renderer r = hit.collider.gameObject.GetComponent<Renderer>();
                int order = r != null ? r.sortingLayerID * 10000 + r.sortingOrder : int.MinValue + 1;
                if (best == null || order > bestOrder) { best = hit.collider.gameObject; bestOrder = order; }
            }
            return best;
        }
    }
}
