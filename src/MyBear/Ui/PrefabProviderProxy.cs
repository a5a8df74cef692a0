/*
 * Holds the prefab asset set in the inspector.
 */
using MyBear.ScriptableObjects;
using UnityEngine;

namespace MyBear.UI
{
    public class PrefabProviderProxy : MonoBehaviour
    {
        [SerializeField] private PrefabProvider _prefabProvider;

        public PrefabProvider PrefabProvider
        {
            get { return _prefabProvider; }
        }
    }
}
