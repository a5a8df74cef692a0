/*
 * The runner character's collider: every fixed step it finds the colliders it has started or stopped touching,
 * leaving out those moving with the runners, and reports them. A touch is classed by the axis it came along (the
 * one with the smallest overlap): along the track it is ahead of or behind the character, across the track it is a
 * hit on the left (+z) or the right side, and from above or below it is a top or bottom contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Runner.Minigames;
using UnityEngine;

namespace MyBear.Runner
{
    public class CollisionChar : MonoBehaviour
    {
        private readonly List<Collider> _touching = new List<Collider>();

        public event Action<CollisionType, Collider> OnCollisionEnter;
        public event Action<Collider> OnCollisionExit;

        private void FixedUpdate()
        {
            var own = GetComponent<Collider>().bounds;
            var rig = GetComponentInParent<ControllerMovedObjects>();
            var runners = rig != null ? rig.transform : transform.root;
            var touching = FindObjectsOfType<Collider>()
                .Where(c => c.enabled && !c.transform.IsChildOf(runners) && Overlap(own, c.bounds))
                .ToList();

            foreach (var left in _touching.Where(c => !touching.Contains(c)).ToList())
            {
                _touching.Remove(left);
                if (OnCollisionExit != null)
                {
                    OnCollisionExit(left);
                }
            }

            foreach (var entered in touching.Where(c => !_touching.Contains(c)))
            {
                _touching.Add(entered);
                if (OnCollisionEnter != null)
                {
                    OnCollisionEnter(Classify(own, entered.bounds), entered);
                }
            }
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            var depth = Depth(a, b);
            return depth.x > 0 && depth.y > 0 && depth.z > 0;
        }

        private static Vector3 Depth(Bounds a, Bounds b)
        {
            return new Vector3(
                Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x),
                Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y),
                Mathf.Min(a.max.z, b.max.z) - Mathf.Max(a.min.z, b.min.z));
        }

        private static CollisionType Classify(Bounds own, Bounds other)
        {
            var depth = Depth(own, other);
            var x = depth.x;
            var y = depth.y;
            var z = depth.z;

            if (y <= x && y <= z)
            {
                var yType = other.center.y < own.center.y ? YCollisionType.Bottom : YCollisionType.Top;
                return new CollisionType(XCollisionType.Straight, yType, ZCollisionType.Normal);
            }

            if (z <= x)
            {
                var xType = other.center.z > own.center.z ? XCollisionType.LeftHit : XCollisionType.RightHit;
                return new CollisionType(xType, YCollisionType.Middle, ZCollisionType.Normal);
            }

            var zType = other.center.x > own.center.x ? ZCollisionType.Ahead : ZCollisionType.Behind;
            return new CollisionType(XCollisionType.Straight, YCollisionType.Middle, zType);
        }
    }
}
