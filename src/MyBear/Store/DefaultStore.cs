/*
 * Adds nothing to BaseStore and only passes the config provider and game state to its constructor.
 */
using MyBear.ScriptableObjects;

namespace MyBear.Store
{
    public class DefaultStore : BaseStore
    {
        public DefaultStore(ConfigProvider configProvider, GameState.GameState gameState) : base(configProvider, gameState)
        {

        }
    }
}
