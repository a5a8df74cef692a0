/*
 * Level data with a maximum level and a settable purchaseable item.
 */
using Assets.Scripts.Store;

namespace BlockHandler
{
    public interface ILevelInfo
    {
        int MaxLevel { get; }
        IPurchaseable Purchaseable { get; set; }
    }
}
