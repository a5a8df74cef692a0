/*
 * Makes a new instance for each request.
 */
namespace UnityDI.Providers
{
    public class TransientProvider<T, TImplementation> : IObjectProvider<T> where T : class where TImplementation : class, T, new()
    {
        public T GetObject(Container container)
        {
            // Every request creates and builds up a separate object, so two [Dependency]
            // properties of this type get two distinct instances.
            var instance = new TImplementation();
            container.BuildUp(instance);
            return instance;
        }
    }
}
