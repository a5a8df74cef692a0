// Stand-in for UnityEngine.Physics, Ray, RaycastHit and LayerMask (Unity engine): rays against the colliders' boxes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray) { return Hits(ray, Mathf.Infinity, DefaultRaycastLayers).Any(); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Hits(new Ray(origin, direction), maxDistance, layerMask).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return Hits(ray, maxDistance, DefaultRaycastLayers).ToArray(); }

        // Enabled colliders of active objects in the mask that the ray enters within maxDistance, nearest first.
        // As in Unity, a collider the ray starts inside is not hit.
        private static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var b = c.bounds;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                Vector3 o = ray.origin, d = ray.direction, lo = b.min, hi = b.max;
                if (Slab(o.x, d.x, lo.x, hi.x, ref enter, ref exit) && Slab(o.y, d.y, lo.y, hi.y, ref enter, ref exit)
                    && Slab(o.z, d.z, lo.z, hi.z, ref enter, ref exit) && enter >= 0 && enter <= exit && enter <= maxDistance)
                    hits.Add(new RaycastHit { point = o + d * enter, distance = enter, collider = c });
            }
            return hits.OrderBy(h => h.distance);
        }

        private static bool Slab(float o, float d, float lo, float hi, ref float enter, ref float exit)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            enter = Mathf.Max(enter, Mathf.Min(t1, t2));
            exit = Mathf.Min(exit, Mathf.Max(t1, t2));
            return true;
        }
    }

    // The trigger messages of Unity's physics step: a pair of enabled colliders on active objects, one a trigger and one
    // with a Rigidbody (on it or a parent, not the same for both), gets OnTriggerEnter when their boxes start to overlap,
    // OnTriggerStay while they do and OnTriggerExit when they stop; a pair whose collider is disabled, deactivated or
    // destroyed is dropped without an exit. Each collider's scripts (and its Rigidbody's, if on another object) get the
    // message with the other collider, enabled or not, as in Unity.
    internal static class Triggers
    {
        private static List<KeyValuePair<Collider, Collider>> _pairs = new List<KeyValuePair<Collider, Collider>>();

        internal static void Reset() { _pairs.Clear(); }

        internal static void Step()
        {
            var all = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
            var now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.GetComponentInParent<Rigidbody>(), rb = b.GetComponentInParent<Rigidbody>();
                    if ((a.isTrigger || b.isTrigger) && (ra != null || rb != null) && ra != rb && Overlap(a.bounds, b.bounds))
                        now.Add(Find(_pairs, a, b) ?? new KeyValuePair<Collider, Collider>(a, b));
                }
            var old = _pairs;
            _pairs = now;
            foreach (var p in now) Send(p, Find(old, p.Key, p.Value) != null ? Message.OnTriggerStay : Message.OnTriggerEnter);
            foreach (var p in old)
                if (Find(now, p.Key, p.Value) == null && Live(p.Key) && Live(p.Value)) Send(p, Message.OnTriggerExit);
        }

        private static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        private static KeyValuePair<Collider, Collider>? Find(List<KeyValuePair<Collider, Collider>> pairs, Collider a, Collider b)
        {
            foreach (var p in pairs)
                if ((ReferenceEquals(p.Key, a) && ReferenceEquals(p.Value, b)) || (ReferenceEquals(p.Key, b) && ReferenceEquals(p.Value, a))) return p;
            return null;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        private static void Send(KeyValuePair<Collider, Collider> pair, Message message)
        {
            Send(pair.Key, pair.Value, message);
            Send(pair.Value, pair.Key, message);
        }

        private static void Send(Collider to, Collider other, Message message)
        {
            var body = to.GetComponentInParent<Rigidbody>();
            var targets = to.GetComponents<MonoBehaviour>().ToList();
            if (body != null && body.gameObject != to.gameObject) targets.AddRange(body.GetComponents<MonoBehaviour>());
            foreach (var mb in targets)
                if (Live(to) && Live(other)) Engine.Send(mb, message, other);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class LayerMask
    {
        // Unity's built-in layers and the ones the game names.
        private static readonly Dictionary<string, int> _layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Soapsud", 8 }
        };

        public static int NameToLayer(string layerName) { return _layers.TryGetValue(layerName, out var l) ? l : -1; }
    }
}
