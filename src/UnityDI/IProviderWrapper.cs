/*
 * Non-generic provider contract that returns an untyped object obtained with the given Container.
 */
namespace UnityDI
{
    internal interface IProviderWrapper
    {
        object GetObject(Container container);
    }
}
