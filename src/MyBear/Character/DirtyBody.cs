/*
 * Marks the renderer that DirtyController finds with FindObjectOfType to show dirt on the body.
 */
using UnityEngine;

namespace MyBear.Character
{
    public class DirtyBody : MonoBehaviour
    {
        public Renderer Renderer;
    }
}
