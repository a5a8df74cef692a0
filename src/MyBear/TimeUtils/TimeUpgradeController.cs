/*
 * Runs timed upgrades. Items bought for soft currency go into the game state's TimeUpgrades list
 * with an end time and are scheduled on RuntimeTimer. When an item is due, Unlock moves it into
 * the available items, grants experience and hands it to ItemViewer. Init reschedules the saved
 * list at its stored end times, so upgrades that finished while the app was away fire on the next
 * timer update.
 */
using System.Collections.Generic;
using Config.MyBearConfig;
using Config.MyBearConfig.Items.UpgardableItems;
using Config.MyBearConfig.UpgardableItems;
using DRARITEC.TimeManagement;
using MyBear.GameState;
using MyBear.ItemViewers;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.TimeUtils
{
    public class TimeUpgradeController : SceneObject
    {
        [Dependency]
        public RuntimeTimer RuntimeTimer { get; set; }
        [Dependency]
        public GameStateProvider GameStateProvider { get; set; }
        [Dependency] 
        public ItemViewer ItemViewer { get; set; } 

        /// <summary>
        /// The same list object as the game state's TimeUpgrades, so adding or removing here
        /// changes the game state directly.
        /// </summary>
        private List<EnvironmentItem> _timeUpgrades;

        public void Init()
        {
            _timeUpgrades = GameStateProvider.GameState.UpgradeParams.TimeUpgrades;
            MapToTimer();
        }

        private void MapToTimer()
        {
            foreach (var item in _timeUpgrades)
            {
                SetAction(item, item.UpgradeEndTime);
            }
        }

        private void SetAction(EnvironmentItem item, System.DateTime upgradeEndTime)
        {
            RuntimeTimer.Invoke(() => Unlock(item), upgradeEndTime);
        }

        public void AddUpgrade(EnvironmentItem item)
        {
            // Overwritten by ActivateGrade right after with now plus the upgrade's Time.
            item.UpgradeEndTime  = RuntimeTimer.CurrentTimeProvider.CurrentTimeUtc;
            _timeUpgrades.Add(item);
            ActivateGrade(item);
        }

        public void RemoveGrade(EnvironmentItem item)
        {
            // Only drops the item from the list; the scheduled action stays, and Unlock skips it
            // once the item is available.
            _timeUpgrades.Remove(item);
        }

        private void ActivateGrade(EnvironmentItem item)
        {
            // Callers must pass an UpgradeItem; the cast throws for any other item.
            UpgradeItem upgItem = (UpgradeItem) item;
            upgItem.UpgradeEndTime = RuntimeTimer.CurrentTimeProvider.CurrentTimeUtc.AddSeconds(upgItem.Time);
            SetAction(upgItem);
        }

        private void SetAction(UpgradeItem upgItem)
        {
            // Scheduled by delay, which RuntimeTimer turns into current time plus delay, matching
            // the UpgradeEndTime set above.
            RuntimeTimer.Invoke(() => Unlock(upgItem), upgItem.Time);
        }

        private void Unlock(EnvironmentItem upgItem)
        {
            // Items already available, such as upgrades finished early with hard currency, are
            // skipped so experience isn't granted twice.
            if (GameStateProvider.GameState.UpgradeParams.AvailableItemsContains(upgItem.Id))
                return;

            GameStateProvider.GameState.UpgradeParams.TimeUpgrades.Remove(upgItem);
            GameStateProvider.GameState.UpgradeParams.AddAvailableItem(upgItem);
            GameStateProvider.Experience.AddBonus(upgItem.ExperienceBuy);
            ItemViewer.UpgradeItem = upgItem; 
            Debug.Log("[TimeUpgradeController]: разблокированн " + upgItem.Description);
        }
    }
}
