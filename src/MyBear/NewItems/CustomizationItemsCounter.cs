/*
 * Counts new customization items through the clothes parameters in game state, and relays their
 * new-items subject as its change signal.
 */
using UniRx;

namespace MyBear.NewItems
{
    public class CustomizationItemsCounter : CounterBase
    {
        protected override Subject<int> SubjectFromGameState
        {
            get { return GameStateProvider.GameState.ItemsParams.ClothesParams.SubjectNewItemsChanged; }
        }

        protected override int Count
        {
            get { return GameStateProvider.GameState.ItemsParams.ClothesParams.NewItemsCount(); }
        }
    }
}
