using UnityEngine;

namespace UnityDI.Finders
{
    /// <summary>
    /// Interface for finder that use dependency injection depending on <see cref="GameObject"/>
    /// </summary>
    public interface IGameObjectFinder
    {
        /// <summary>
        /// Find <see cref="GameObject"/> by path.
        /// </summary>
        /// <param name="path">Path to object.</param>
        /// <returns>Found object.</returns>
        GameObject Find(string path);
    }
}
