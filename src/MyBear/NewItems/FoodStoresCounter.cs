/*
 * Counts new food stores through the food parameters in game state, and relays their stores-count
 * subject as its change signal.
 */
using UniRx;

namespace MyBear.NewItems
{
    public class FoodStoresCounter : CounterBase
    {
        protected override Subject<int> SubjectFromGameState
        {
            get { return GameStateProvider.GameState.ItemsParams.FoodParams.SubjectNewFoodStoresCountChanged; }
        }

        protected override int Count
        {
            get { return GameStateProvider.GameState.ItemsParams.FoodParams.NewStoresCount(); }
        }
    }
}
