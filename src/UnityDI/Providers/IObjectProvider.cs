/*
 * Generic provider contract that, given a Container, returns an instance of the reference type T.
 */
namespace UnityDI.Providers
{
    public interface IObjectProvider<T> where T : class
    {
        T GetObject(Container container);
    }
}
