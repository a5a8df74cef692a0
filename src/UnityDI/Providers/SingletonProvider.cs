/*
 * Makes one instance on first request and gives it to every later request. A request made while that instance is
 * still being built (a dependency cycle) gets nothing and is logged.
 */
using UnityEngine;

namespace UnityDI.Providers
{
    public class SingletonProvider<T, TImplementation> : IObjectProvider<T> where T : class where TImplementation : class, T, new()
    {
        private T _instance;
        private bool _building;

        public T GetObject(Container container)
        {
            if (_instance != null)
                return _instance;
            if (_building)
            {
                Debug.LogError("Dependency cycle while building " + typeof(TImplementation).Name);
                return null;
            }
            _building = true;
            try
            {
                _instance = new TImplementation();
                container.BuildUp(_instance);
            }
            finally
            {
                _building = false;
            }
            return _instance;
        }
    }
}
