/*
 * Lets a minigame start only while the bear is not too tired: at or below the fatigue hint's critical value it
 * shows the "restricted by energy" window instead.
 */
using System;
using MyBear.GameState;
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI;
using UnityDI;

namespace Minigames
{
    public class MinigameFatigueHandler : DependencyObject
    {
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        public void CheckFatigue(Action onAllowed)
        {
            if (GameStateProvider.Fatigue.Value <= ConfigProviderProxy.ParametrHintConfig.FatigueHint.CritValue)
            {
                UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.RestrictedByEnergy);
                return;
            }

            onAllowed();
        }
    }
}
