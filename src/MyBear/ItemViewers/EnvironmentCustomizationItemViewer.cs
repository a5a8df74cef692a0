/*
 * Shows an environment upgrade item in its room's upgrade window. ViewItem first switches the
 * environment to the item's room. It then picks the matching upgrade UI prefab for Kitchen,
 * Playroom, Bathroom or Bedroom and passes it to SelectItem. SelectItem reuses any LocUpgradeView
 * already in the scene; otherwise it hides all UI and opens a new one from the prefab. Either way
 * it selects the item's category and id in that view. The override always passes showEffects as
 * false, while the two-argument overload forwards the caller's value.
 */
using Config.MyBearConfig;
using Config.MyBearConfig.UpgardableItems;
using MyBear.Enums;
using MyBear.Game;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Customization;
using UnityDI;
using UnityEngine;

namespace MyBear.ItemViewers
{
    public class EnvironmentCustomizationItemViewer : BaseItemViewer<EnvironmentItem>
    {
        public override void ViewItem(EnvironmentItem item)
        {
            EnvironmentStateController.ChangeState(item.EnviromentType);

            // Environment types other than these four only change the state and open no window.
            switch (item.EnviromentType)
            {
                case EnviromentEnum.Kitchen:
                    SelectItem(PrefabProviderProxy.PrefabProvider.KitchenUpgradeUi, item);
                    break;
                case EnviromentEnum.Playroom:
                    SelectItem(PrefabProviderProxy.PrefabProvider.PlayRoomUpgradeUi, item);
                    break;
                case EnviromentEnum.Bathroom:
                    SelectItem(PrefabProviderProxy.PrefabProvider.BathroomUpgradeUi, item);
                    break;
                case EnviromentEnum.Bedroom:
                    SelectItem(PrefabProviderProxy.PrefabProvider.BedroomUpgradeUi, item);
                    break;
            }
        }
        
        public void ViewItem(EnvironmentItem item, bool showEffects)
        {
            EnvironmentStateController.ChangeState(item.EnviromentType);

            switch (item.EnviromentType)
            {
                case EnviromentEnum.Kitchen:
                    SelectItem(PrefabProviderProxy.PrefabProvider.KitchenUpgradeUi, item, showEffects);
                    break;
                case EnviromentEnum.Playroom:
                    SelectItem(PrefabProviderProxy.PrefabProvider.PlayRoomUpgradeUi, item, showEffects);
                    break;
                case EnviromentEnum.Bathroom:
                    SelectItem(PrefabProviderProxy.PrefabProvider.BathroomUpgradeUi, item, showEffects);
                    break;
                case EnviromentEnum.Bedroom:
                    SelectItem(PrefabProviderProxy.PrefabProvider.BedroomUpgradeUi, item, showEffects);
                    break;
            }
        }

        private void SelectItem(GameObject prefabView, EnvironmentItem item, bool showEffects = false)
        {
            var isNewWindow = false;
            // Any LocUpgradeView already in the scene is reused, even one opened for another room,
            // and the prefab argument is then not used.
            var uiWindow = Object.FindObjectOfType<LocUpgradeView>();
            if (uiWindow == null)
            {
                isNewWindow = true;
                UiController.HideAll();
                uiWindow = UiController.ShowWindow<LocUpgradeView>(prefabView, new ShowParams
                {
                    ChangeStateToEmpty = false,
                    BlockGrade = true,
                });

                // The ShowAll handler is attached only to a window created here, so it is
                // registered once per window.
                uiWindow.GetComponent<Window>().Close += () => UiController.ShowAll();
            }

            // isNewWindow tells the view whether it was opened by this call or was already open.
            uiWindow.SelectCategory(item.Category, item.Id, showEffects, isNewWindow);
        }
    }
}
