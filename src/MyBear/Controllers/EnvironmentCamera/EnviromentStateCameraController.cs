/*
 * Enables the camera configured for each new environment and disables the camera it enabled
 * before. Environments with no configured camera only disable the previous one.
 */
using System.Collections.Generic;
using System.Linq;
using MyBear.Enums;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Controllers.EnvironmentCamera
{
    /// <summary>
    /// A pairing, editable in the Inspector, of an environment with the camera used for it.
    /// </summary>
    [System.Serializable]
    public class CameraSetting
    {
        public EnviromentEnum Environment;
        public Camera Camera;
    }

    public class EnvironmentStateCameraController : SceneObject
    {
        public List<CameraSetting> CameraSettings = new List<CameraSetting>();
        private Camera _activeCamera;
        private CameraSetting _selectedSetting;

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        private void Start()
        {
            EnvironmentStateController.ChangeEnviroment += OnChangeEnvironment;
        }

        private void OnChangeEnvironment(EnviromentEnum environment)
        {
            // If several settings name the same environment, the first one wins.
            var setting = CameraSettings.FirstOrDefault(cs => cs.Environment == environment);
            if (setting == null)
            {
                // With no setting for the environment, _selectedSetting still holds the old
                // camera, so that camera is disabled again on the next change.
                if (_selectedSetting != null)
                {
                    _selectedSetting.Camera.enabled = false;
                }
                return;
            }

            if (_selectedSetting != null)
            {
                _selectedSetting.Camera.enabled = false;
            }
            _selectedSetting = setting;
            _selectedSetting.Camera.enabled = true;
        }
    }
}
