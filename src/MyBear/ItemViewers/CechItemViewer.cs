/*
 * Shows a character customization item. BaseItemViewer<T> supplies the injected environment
 * controller, UI controller and prefab provider that every item viewer uses.
 * CharacterCustomizationItemViewer switches the scene to the custom room, hides all UI and opens
 * the customization window with ReplayKit allowed. It then hands that window the item to start on.
 * When the window closes, the UI is shown again and the environment returns to the playroom.
 */
using MyBear.Character.Customization;
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View.Customization;
using UnityDI;
using UnityEngine;
using EnviromentEnum = MyBear.Enums.EnviromentEnum;

namespace MyBear.ItemViewers
{
    public abstract class BaseItemViewer<T> : DependencyObject
    {
        [Dependency] 
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        [Dependency]
        public PrefabProviderProxy PrefabProviderProxy { get; set; }

        public abstract void ViewItem(T item);
    }
    
    public class CharacterCustomizationItemViewer : BaseItemViewer<Item>
    {
        public override void ViewItem(Item item)
        {
            EnvironmentStateController.ChangeState(EnviromentEnum.Customroom);
            UiController.HideAll();
            var customizationWindow = UiController.ShowWindow<CustomizationWindow>(
                PrefabProviderProxy.PrefabProvider.CustomizationWindow,
                new ShowParams
                {
                    ChangeStateToEmpty = false,
                    AllowReplayKit = true,
                    ShowReplayKitButton = true,
                });
            // The close handler always returns to Playroom, whatever environment was active before
            // the window opened.
            customizationWindow.GetComponent<MyBear.UI.View.Window>().Close += () =>
            {
                UiController.ShowAll();
                EnvironmentStateController.ChangeState(EnviromentEnum.Playroom);
            };
            // Assigned after the window has been shown and its close handler hooked up.
            customizationWindow.StartItem = item;
        }
    }
}
