/*
 * A scene script whose [Dependency] properties are filled by the shared builder when it wakes.
 */
using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    public class SceneObject : MonoBehaviour
    {
        public static IBuilder Builder { get; internal set; }

        public virtual void Awake()
        {
            if (Builder == null)
            {
                Debug.LogError(GetType().Name + " woke before the dependency builder exists");
                return;
            }
            Builder.BuildUp(this);
        }
    }
}
