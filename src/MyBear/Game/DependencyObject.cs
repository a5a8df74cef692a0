/*
 * Plain classes that derive from this get their [Dependency] members filled in by the shared
 * builder when they are constructed.
 */
using UnityDI.SceneObjectBinding;

namespace MyBear.Game
{
    public class DependencyObject
    {
        public DependencyObject()
        {
            SceneObject.Builder.BuildUp(this);
        }
    }
}
