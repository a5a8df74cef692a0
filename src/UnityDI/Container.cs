/*
 * Keeps a provider for each registered type and fills the [Dependency] properties of objects with what the providers
 * give. Singletons are made on first use; a type registered again replaces the earlier provider. A dependency that
 * cannot be had is logged and left empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityDI.Providers;
using UnityEngine;

namespace UnityDI
{
    /// <summary>
    /// Example of the flow: after RegisterSingleton&lt;IFoo, Foo&gt;(), BuildUp on an object with a
    /// [Dependency] IFoo property makes a Foo. That Foo is built up in turn, then assigned, and
    /// later BuildUp calls get the same Foo.
    /// </summary>
    public class Container
    {
        /// <summary>
        /// Keyed by the requested type (the interface), not by the implementation, so each type has
        /// one provider.
        /// </summary>
        private readonly Dictionary<Type, IProviderWrapper> _providers = new Dictionary<Type, IProviderWrapper>();

        protected void RegisterProvider<T>(IObjectProvider<T> provider) where T : class
        {
            // Assigning through the indexer replaces any earlier registration. The wrapper hides
            // T, so providers of different types can share one dictionary.
            _providers[typeof(T)] = new ProviderWrapper<T>(provider);
        }

        public void RegisterSingleton<T>() where T : class, new()
        {
            // T serves as both the requested type and the implementation.
            RegisterSingleton<T, T>();
        }

        public void RegisterSingleton<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface, new()
        {
            RegisterProvider<TInterface>(new SingletonProvider<TInterface, TImplementation>());
        }

        public void RegisterType<TInterface, TImplementation>() where TInterface : class where TImplementation : class, TInterface, new()
        {
            // Each resolve of TInterface produces a fresh TImplementation.
            RegisterProvider<TInterface>(new TransientProvider<TInterface, TImplementation>());
        }

        private object Resolve(Type type)
        {
            IProviderWrapper provider;
            // An unregistered type gives null, and BuildUp logs that as a missing dependency.
            return _providers.TryGetValue(type, out provider) ? provider.GetObject(this) : null;
        }

        public void BuildUp(object obj)
        {
            // Only public instance properties marked Dependency, including inherited ones, that
            // have a public setter are filled. A property without a public setter is skipped with
            // no log.
            var properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.IsDefined(typeof(Dependency), true) && p.GetSetMethod() != null);
            foreach (var property in properties)
            {
                var value = Resolve(property.PropertyType);
                // A destroyed Unity object is non-null but compares as false, so it counts as
                // missing. The property then keeps whatever value it had.
                if (value == null || value is UnityEngine.Object && !(UnityEngine.Object)value)
                {
                    Debug.LogError("Dependency " + property.PropertyType.Name + " of " + obj.GetType().Name + " not found");
                    continue;
                }
                property.SetValue(obj, value, null);
            }
        }

        /// <summary>
        /// Adapts a typed provider to the untyped IProviderWrapper the dictionary stores.
        /// </summary>
        private class ProviderWrapper<T> : IProviderWrapper where T : class
        {
            private readonly IObjectProvider<T> _provider;

            public ProviderWrapper(IObjectProvider<T> provider)
            {
                _provider = provider;
            }

            public object GetObject(Container container)
            {
                return _provider.GetObject(container);
            }
        }
    }
}
