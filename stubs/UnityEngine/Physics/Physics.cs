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
