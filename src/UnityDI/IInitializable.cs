namespace UnityDI
{
    /// <summary>
    /// Interface to determine if object need initilaization.
    /// </summary>
    public interface IInitializable
    {
        /// <summary>
        /// Called to initialize object.
        /// </summary>
        void Initialize();  
    }
}
