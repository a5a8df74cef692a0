/*
 * Holds the config asset set in the inspector, with shortcuts to the configs read most often.
 */
using Config.MyBearConfig.Hints;
using MyBear.Config;
using MyBear.Config.Album;
using MyBear.ScriptableObjects;
using UnityEngine;

namespace MyBear.UI
{
    /// <summary>
    /// Each shortcut property reads its config from the serialized ConfigProvider on every call;
    /// none is cached here, so they always return what the asset currently holds.
    /// </summary>
    public class ConfigProviderProxy : MonoBehaviour
    {
        /// <summary>
        /// Set in the inspector, since no code here assigns it; every property depends on it being
        /// set.
        /// </summary>
        [SerializeField] private ConfigProvider _configProvider;

        public ConfigProvider ConfigProvider
        {
            get { return _configProvider; }
        }

        public LevelsConfig LevelConfig
        {
            get { return _configProvider.LevelsConfig; }
        }

        public ParametrHintConfig ParametrHintConfig
        {
            get { return _configProvider.ParametrHintConfig; }
        }

        public AlbumConfig AlbumConfig
        {
            get { return _configProvider.AlbumConfig; }
        }

        public FastUsageConfig FastUsageConfig
        {
            get { return _configProvider.FastUsageConfig; }
        }
    }
}
