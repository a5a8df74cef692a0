/*
 * Plain ILevelInfo holder pairing a required level with the purchasable item it gates. The level
 * is fixed at construction, but the item can be replaced.
 */
using Assets.Scripts.Store;

namespace BlockHandler
{
    public class LevelInfo : ILevelInfo
    {
        public LevelInfo(int maxLevel, IPurchaseable purchaseable)
        {
            MaxLevel = maxLevel;
            Purchaseable = purchaseable;
        }
        public int MaxLevel { get; private set; }

        public IPurchaseable Purchaseable { set; get; }
    }
}
