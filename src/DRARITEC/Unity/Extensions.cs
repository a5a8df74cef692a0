/*
 * Small extensions on engine types: colours, transforms and finding children by name.
 */
using UnityEngine;

namespace DRARITEC.Unity.Extensions
{
    public static class UnityExtensions
    {
        public static Color SetAlpha(this Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        public static void SetLocalY(this Transform transform, float y)
        {
            var position = transform.localPosition;
            position.y = y;
            transform.localPosition = position;
        }

        /// <summary>A direct child with the given name, or null.</summary>
        public static GameObject FindChild(this GameObject gameObject, string name)
        {
            var child = gameObject.transform.Find(name);
            return child != null ? child.gameObject : null;
        }

        /// <summary>The first descendant with the given name, searched depth first, or null.</summary>
        public static GameObject FindChildRecoursively(this GameObject gameObject, string name)
        {
            foreach (Transform child in gameObject.transform)
            {
                if (child.name == name)
                    return child.gameObject;
                var found = child.gameObject.FindChildRecoursively(name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
