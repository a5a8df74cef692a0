namespace UnityDI
{
    /// <summary>
    /// Interface to determine if object need any callback after dependency injection.
    /// </summary>
    public interface IDependent
    {
        /// <summary>
        /// Called after dependencies injection.
        /// </summary>
        void OnInjected();
    }
}
