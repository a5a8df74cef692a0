/*
 * Anything sold for an integer price in one of the store currencies.
 */
namespace Assets.Scripts.Store
{
    public interface IPurchaseable
    {
        int Price { get; }
        MyBear.Store.Currencies Currency  { get; }
    }
}
