/*
 * Asset holding customization icons. ItemViewer indexes Icons by the integer value of a Categories
 * enum.
 */
using UnityEngine;

namespace MyBear.ItemViewers
{
    public class CustomizationIconConfig : ScriptableObject
    {
        public Sprite[] Icons;
    }
}
