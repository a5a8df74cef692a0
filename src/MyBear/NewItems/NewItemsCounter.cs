/*
 * Combines the per-category counters into one total for badges. The constructor subscribes to
 * every counter's change subject and publishes the recomputed sum. Per-category lookups go
 * straight to the matching counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Extension;
using MyBear.Game;
using MyBear.GameState;
using MyBear.UI;
using UniRx;

namespace MyBear.NewItems
{
    public class NewItemsCounter
    {
        /// <summary>
        /// The four rooms share EnvironmentItemsCounter with different room values. Every
        /// Categories value looked up below must have an entry here, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Categories, ICounter> _counters = new Dictionary<Categories, ICounter>
        {
            { Categories.Album, new AlbumCounter() },
            { Categories.CustomizationItems, new CustomizationItemsCounter() },

            { Categories.PlayRoom, new EnvironmentItemsCounter(Enums.EnviromentEnum.Playroom) },
            { Categories.Kitchen, new EnvironmentItemsCounter(Enums.EnviromentEnum.Kitchen) },
            { Categories.Bathroom, new EnvironmentItemsCounter(Enums.EnviromentEnum.Bathroom) },
            { Categories.Bedroom, new EnvironmentItemsCounter(Enums.EnviromentEnum.Bedroom) },

            { Categories.FoodStores, new FoodStoresCounter() }
        };

        public NewItemsCounter()
        {
            foreach (var counter in _counters.Values)
            {
                // The value each counter emits is ignored and the full sum is recomputed; for
                // example, counts of 2, 0 and 3 give 5. This also reads every counter, which
                // starts each one's deferred subscription to game state.
                counter.SubjectCountChanged.Subscribe(i => { _subjectCountChanged.OnNext(GetNewItemsCount()); });
            }
        }

        private readonly Subject<int> _subjectCountChanged = new Subject<int>();

        public Subject<int> SubjectCountChanged
        {
            get { return _subjectCountChanged; }
        }

        public int GetNewItemsCount()
        {
            return _counters.Values.Select(counter => counter.GetNewItemsCount()).Sum();
        }

        public int GetNewItemsCount(Categories category)
        {
            return _counters[category].GetNewItemsCount();
        }

        public Subject<int> GetSubjectCountChanged(Categories category)
        {
            return _counters[category].SubjectCountChanged;
        }
    }
}
