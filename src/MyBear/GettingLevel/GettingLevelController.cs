/*
 * Turns each level number from LevelController's reward subject into the map window. If the
 * level's config sets IncreaseAge and GameStateProvider.Experience.IncreasedAge is also true, the
 * grow-up animation plays first and the map opens in its callback. Otherwise the map opens at
 * once. ShowRewardWindow separately opens the level reward window, fills it from that level's
 * config and returns the view.
 */
using Animation.Character;
using MyBear.Config;
using MyBear.GameState;
using MyBear.Map;
using MyBear.UI;
using MyBear.Ui;
using MyBear.UI.View;
using MyBear.UI.View.Map;
using UnityDI;
using UnityDI.SceneObjectBinding;
using System;
using System.Linq;
using MyBear.Extension;
using UniRx;
using UnityEngine;

namespace MyBear.GettingLevel
{
    public class GettingLevelController : SceneObject
    {
        [Dependency] public LevelController LevelController { get; set; }
        [Dependency] public UiController UiController { get; set; }
        [Dependency] public PrefabProviderProxy PrefabProvider { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }
        [Dependency] public MapController MapController{ get; set; }
        [Dependency] public AgeController AgeController { get; set; }
        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        
        public void Init()
        {
            // Each pushed int is a level number that is looked up in LevelsConfig.
            LevelController.LvlRewardSubject.Subscribe(OnNext);
        }

        private void OnNext(int lvl)
        {
            // First throws InvalidOperationException if no config level matches lvl.
            if (GetLevelFromConfig(lvl).IncreaseAge && GameStateProvider.Experience.IncreasedAge)
            {
                this.DebugLog("On NExt Grow", lvl);
                // The map is deferred until the animation's completion callback.
                AgeController.ShowGrowUpAnimation(() =>
                {
                    NewLevelAction(lvl);
                },0);
            }
            else
            {
                this.DebugLog("On NExt", lvl);
                NewLevelAction(lvl);
            }
        }

        private void NewLevelAction(int lvl)
        {
            GameObject mapGo = UiController.ShowWindow(PrefabProvider.PrefabProvider.Map, new ShowParams()
            {
                AllowReplayKit = true,
                ShowReplayKitButton = true,
            });
            MapView mapView = mapGo.GetComponent<MapView>();

            // The level is passed to MapController after the map window exists.
            MapController.GetLevel(lvl);
        }

        private Level GetLevelFromConfig(int lvl)
        {
            return ConfigProviderProxy.ConfigProvider.LevelsConfig.Levels.First(l => l.LevelVal == lvl);
        }

        public GetLevelView ShowRewardWindow(int lvl)
        {
            GameObject rewardGo = UiController.ShowWindow(PrefabProvider.PrefabProvider.GetLevelWindow, new ShowParams()
            {
                AllowReplayKit = true,
                ShowReplayKitButton = true,
            });
            GetLevelView rewardView = rewardGo.GetComponent<GetLevelView>();
            // Same lookup as GetLevelFromConfig, so a missing level throws here too.
            Level level = ConfigProviderProxy.ConfigProvider.LevelsConfig.Levels.First(l => l.LevelVal == lvl);

            rewardView.Init(level);

            return rewardView;
        }
    }
}
