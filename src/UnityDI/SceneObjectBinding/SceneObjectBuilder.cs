/*
 * The container of the game's scenes; making one installs it as the builder every SceneObject and
 * DependencyObject uses.
 */
using UnityDI.Finders;
using UnityDI.Providers;
using UnityEngine;

namespace UnityDI.SceneObjectBinding
{
    public class SceneObjectBuilder : Container, IBuilder
    {
        public SceneObjectBuilder()
        {
            SceneObject.Builder = this;
        }

        public void RegisterSceneObject<T>(string name, IGameObjectFinder finder) where T : Component
        {
            RegisterProvider<T>(new SceneObjectProvider<T>(name, finder));
        }
    }
}
