/*
 * Requests an ad when the player enters one of the main rooms, triggered by environment changes. A
 * change is ignored while the tutorial is incomplete, when coming from the Empty state, and on the
 * first change that passes those checks. It is also ignored when moving into the Bathroom from
 * Bath or Wath.
 */
using System.Collections.Generic;
using UnityDI;
using UnityDI.SceneObjectBinding;
using MyBear.Enums;

namespace MyBear.Controllers.Advertisement
{
    public class RoomAdsController:SceneObject
    {
        [Dependency]
        public AdsController AdsController { get; set; }

        /// <summary>
        /// This flag is used up only by a change that passes the tutorial and Empty checks, so
        /// changes ignored earlier do not use it up.
        /// </summary>
        private bool _skipFirstTime = true;

        private List<EnviromentEnum> adsState = new List<EnviromentEnum> { EnviromentEnum.Bathroom, EnviromentEnum.Bedroom, EnviromentEnum.Kitchen, EnviromentEnum.Playroom, EnviromentEnum.Customroom };

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public MyBear.GameState.GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public MyBear.Ui.UiController UiController { get; set; }

        private void Start()
        {
            EnvironmentStateController.ChangeEnviroment += OnChangeEnvironment;
        }

        private void OnChangeEnvironment(EnviromentEnum state)
        {
            // PreviousState is read before any check, so it must already hold the state being left
            // when ChangeEnviroment fires.
            var prevState = EnvironmentStateController.PreviousState;

            if (!GameStateProvider.GameState.TuttorialComplete)
            {
                return;
            }

            if (prevState == EnviromentEnum.Empty)
            {
                return;
            }

            if (_skipFirstTime)
            {
                _skipFirstTime = false;
                return;
            }

            if (state == EnviromentEnum.Bathroom)
            {
                // For example, Bath → Bathroom shows no ad, while Kitchen → Bathroom does.
                if (prevState == EnviromentEnum.Bath || prevState == EnviromentEnum.Wath)
                {
                    return;
                }
            }

            if (adsState.Contains(state))
            {
                AdsController.TryShowAnyAds();
            }            
        }

        private void OnDestroy()
        {
            if (EnvironmentStateController != null)
            {
                EnvironmentStateController.ChangeEnviroment -= OnChangeEnvironment;
            }
        }

    }
}
