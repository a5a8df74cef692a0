/*
 * Counts new upgradable items that belong to one room. The count filters the configured
 * environment items by room and by membership in the upgrade state's new-item set. It returns 0
 * early when that set is empty.
 */
using System.Linq;
using MyBear.Enums;
using MyBear.UI;
using UniRx;
using UnityDI;

namespace MyBear.NewItems
{
    public class EnvironmentItemsCounter : CounterBase
    {
        private readonly EnviromentEnum _environment;

        [Dependency]
        public ConfigProviderProxy ConfigProviderProxy { get; set; }

        public EnvironmentItemsCounter(EnviromentEnum environment)
        {
            _environment = environment;
        }

        protected override Subject<int> SubjectFromGameState
        {
            get { return GameStateProvider.GameState.UpgradeParams.SubjectNewItemsChanged; }
        }

        protected override int Count
        {
            get
            {
                var upgradeParams = GameStateProvider.GameState.UpgradeParams;

                if (!upgradeParams.HasNewItems()) return 0;

                return ConfigProviderProxy.ConfigProvider.UpgradableItemsConfig.EnviromentItems
                                          .Count(i => i.EnviromentType == _environment && upgradeParams.NewItemContains(i.Id));
            }
        }

        /// <summary>
        /// The shared upgrade subject fires for every room, so a nonzero value is replaced by this
        /// room's own recount; for example, an emitted 3 may become 1 for the kitchen.
        /// </summary>
        protected override void OnValueChanged(int count)
        {
            SubjectCountChanged.OnNext(count == 0 ? 0 : Count);
        }
    }
}
