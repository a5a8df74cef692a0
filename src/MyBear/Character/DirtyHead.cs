/*
 * Marks the renderer that DirtyController finds with FindObjectOfType to show skin and nose dirt
 * on the head.
 */
using UnityEngine;

namespace MyBear.Character
{
    public class DirtyHead : MonoBehaviour
    {
        public Renderer Renderer;
    }
}
