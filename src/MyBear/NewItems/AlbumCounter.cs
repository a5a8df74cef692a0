/*
 * Reports new album items as the sticker hand count from game state, and relays the hand-changed
 * subject as its change signal.
 */
using UniRx;

namespace MyBear.NewItems
{
    public class AlbumCounter : CounterBase
    {
        protected override Subject<int> SubjectFromGameState
        {
            get { return GameStateProvider.GameState.AlbumParams.SubjectHandChanged; }
        }

        protected override int Count
        {
            get { return GameStateProvider.GameState.AlbumParams.StickerHandCount; }
        }
    }
}
