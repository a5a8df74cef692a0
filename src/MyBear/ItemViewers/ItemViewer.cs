/*
 * Central access point for customization and upgrade items. It finds items by id in the config,
 * shows them in the right viewer, and gives their icon and display name. An upgrade item assigned
 * to UpgradeItem is shown at once if its room is current and no grade-blocking UI is open.
 * Otherwise it waits until the UI controller reports zero grade-blocking windows, then one more
 * frame, and also waits out any new-level-blocking windows. Init subscribes to environment changes
 * so that entering the item's room also shows it. Showing with effects plays the upgrade sound and
 * clears the pending item.
 */
using System;
using System.Linq;
using MyBear.Character.Customization;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using DRARITEC.Audio;
using MyBear.Game;
using MyBear.Ui;
using UniRx;
using UnityDI;
using UnityEngine;
using Item = MyBear.Character.Customization.Item;

namespace MyBear.ItemViewers
{
    public class ItemViewer : DependencyObject, ISoundPlayer
    {
        /// <summary>
        /// Pending upgrade item; set to null by ViewItem when it is shown with effects.
        /// </summary>
        private EnvironmentItem _upgradeItem;
        /// <summary>
        /// End-of-frame retry subscription; the previous one is disposed before a new one is made,
        /// so only one retry is pending.
        /// </summary>
        private IDisposable _obs;

        [Dependency]
        public MyBear.UI.ConfigProviderProxy ConfigProviderProxy { get; set; }

        [Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [Dependency]
        public UiController UiController { get; set; }

        public EnvironmentItem UpgradeItem
        {
            // The getter is private; other classes can only assign the pending item.
            private get
            {
                return _upgradeItem;
            }
            set
            {
                _upgradeItem = value;
                // The value must be non-null, since its EnviromentType is read here.
                if (EnvironmentStateController.CurrentState == value.EnviromentType &&  !UiController.IsUiBlockingGradeLevel)
                {
                    ViewItem(UpgradeItem, true);
                }
                else
                {
                    UiController.OnBlockGradeWindowsZero += UiControllerOnOnBlockGradeWindowsZero;
                }
            }
        }

        /// <summary>
        /// Unsubscribes from both "zero" events so each wait ends after a single notification. It
        /// then checks again one frame later, at the end of the frame. If new-level windows still
        /// block, it waits on the level event with this same handler. Otherwise it shows the
        /// pending item, if one is still set.
        /// </summary>
        private void UiControllerOnOnBlockGradeWindowsZero()
        {
            UiController.OnBlockGradeWindowsZero -= UiControllerOnOnBlockGradeWindowsZero;
            UiController.OnBlockLevelWindowsZero -= UiControllerOnOnBlockGradeWindowsZero;
            _obs?.Dispose();
            _obs = Observable.TimerFrame(1, FrameCountType.EndOfFrame).Subscribe(l =>
            {
                if(UiController.IsUiBlockingNewLevel)
                    UiController.OnBlockLevelWindowsZero += UiControllerOnOnBlockGradeWindowsZero;
                else if(UpgradeItem != null)
                    ViewItem(UpgradeItem, true);
            });
        }

        public void Init()
        {
            // Init must run before environment changes can show a pending item.
            EnvironmentStateController.ChangeEnviroment += EnviromentStateControllerOnChangeEnviroment;
        }

        private void EnviromentStateControllerOnChangeEnviroment(Enums.EnviromentEnum enviromentEnum)
        {
            // Entering the pending item's environment shows it, unless grade-blocking UI is open.
            if (UpgradeItem != null && UpgradeItem.EnviromentType == enviromentEnum && !UiController.IsUiBlockingGradeLevel)
            {
                ViewItem(UpgradeItem, true);
            }
        }

        public object GetItem(string itemId)
        {
            // Looks in the upgradable items config first, then the character customization config.
            // If neither has the id, it logs an error and returns null.
            object customizationItem = ConfigProviderProxy.ConfigProvider.UpgradableItemsConfig.CustomizationItems.FirstOrDefault(i => i.Id == itemId);
            if (customizationItem != null)
            {
                return customizationItem;
            }
            
            customizationItem = ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig.GetItem(itemId);
            if (customizationItem != null)
            {
                return customizationItem;
            }
            
            Debug.LogErrorFormat("There is no customization item with id {0}", itemId);
            return null;
        }

        public void ViewItem<T>(T item, bool showEffects = false)
        {
            // With effects, the upgrade sound plays and the pending item is dropped, so it is not
            // shown again.
            if (showEffects)
            {
                PlaySound(Sound.SFX0100_UpgradeAction);
                _upgradeItem = null;
            }
            
            // Dispatches on runtime type to a fresh viewer instance. Items that are neither
            // EnvironmentItem nor Item are ignored.
            var environmentItem = item as EnvironmentItem;
            if (environmentItem != null)
            {
                new EnvironmentCustomizationItemViewer().ViewItem(environmentItem, showEffects);
                return;
            }

            var customizationItem = item as Item;
            if (customizationItem != null)
            {
                new CharacterCustomizationItemViewer().ViewItem(customizationItem);
            }
        }

        /// <summary>
        /// Room-specific categories fold into shared icon categories; for example,
        /// Wallpapers_Kitchen and Wallpapers_Bedroom both give Wallpaper. The integer value of the
        /// chosen category is the index into Icons, so the array order must follow that enum. An
        /// unlisted category throws ArgumentOutOfRangeException, and other item types return null.
        /// </summary>
        public Sprite GetItemIcon<T>(T item)
        {
            var environmentItem = item as EnvironmentItem;
            if (environmentItem != null)
            {
                Categories iconIndex;
                switch (environmentItem.Category)
                {
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Wallpapers_Kitchen:
                        iconIndex = Categories.Wallpaper;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Tablecloth_Kitchen:
                        iconIndex = Categories.Tablecloth;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Window_Playroom:
                        iconIndex = Categories.Window;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Floor_Playroom:
                        iconIndex = Categories.Floor;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Wallpapers_Bathroom:
                        iconIndex = Categories.Wallpaper;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Floor_Bathroom:
                        iconIndex = Categories.Floor;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Wallpapers_Bedroom:
                        iconIndex = Categories.Wallpaper;
                        break;
                    case global::Config.MyBearConfig.Items.UpgardableItems.Categories.Bedding_Bedroom:
                        iconIndex = Categories.Linen;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return ConfigProviderProxy.ConfigProvider.CustomizationIconConfig.Icons[(int)iconIndex];
            }

            var multipleItem = item as MultipleItem;
            if (multipleItem != null)
            {
                // Every MultipleItem uses the single Costume icon, whatever its contents.
                return ConfigProviderProxy.ConfigProvider.CustomizationIconConfig.Icons[(int)Categories.Costume];
            }

            var singleItem = item as SingleItem;
            if (singleItem != null)
            {
                Categories iconIndex;
                switch (singleItem.Category)
                {
                    case MyBear.Character.Customization.Categories.Hat:
                        iconIndex = Categories.Hat;
                        break;
                    case MyBear.Character.Customization.Categories.Face:
                        iconIndex = Categories.Face;
                        break;
                    case MyBear.Character.Customization.Categories.Body:
                        iconIndex = Categories.Body;
                        break;
                    case MyBear.Character.Customization.Categories.Skin:
                        iconIndex = Categories.Skin;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                return ConfigProviderProxy.ConfigProvider.CustomizationIconConfig.Icons[(int)iconIndex];
            }

            return null;
        }

        /// <summary>
        /// Environment items use their localized description, character items their localized name,
        /// and anything else gives null.
        /// </summary>
        public string GetItemName<T>(T item)
        {
            var environmentItem = item as EnvironmentItem;
            if (environmentItem != null)
            {
                return environmentItem.LocalizedDescription;
            }

            var customizationItem = item as Item;
            if (customizationItem != null)
            {
                return customizationItem.LocalizedName;
            }

            return null;
        }

        public void PlaySound(Sound sound)
        {
            sound.Play();
        }
    }
}
