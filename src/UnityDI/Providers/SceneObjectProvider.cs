/*
 * Gives the component of type T on the scene object with the given name, looked up when first asked for and again
 * whenever the object found before has been destroyed. A miss is not remembered: the object may appear later.
 */
using UnityDI.Finders;
using UnityEngine;

namespace UnityDI.Providers
{
    public class SceneObjectProvider<T> : IObjectProvider<T> where T : Component
    {
        private readonly string _name;
        private readonly IGameObjectFinder _finder;
        private T _component;

        public SceneObjectProvider(string name, IGameObjectFinder finder)
        {
            _name = name;
            _finder = finder;
        }

        public T GetObject(Container container)
        {
            if (_component)
                return _component;
            var gameObject = _finder != null ? _finder.Find(_name) : GameObject.Find(_name);
            _component = gameObject != null ? gameObject.GetComponent<T>() : null;
            return _component;
        }
    }
}
