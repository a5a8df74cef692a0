/*
 * Fixed price and currency pair implementing IPurchaseable, set once in the constructor.
 */
using Assets.Scripts.Store;

namespace MyBear.Store
{
    public class Purchase : IPurchaseable
    {
        public Purchase(int price, Currencies currency)
        {
            Price = price;
            Currency = currency;
        }

        public int Price { get; private set; }
        public Currencies Currency { get; private set; }
    }
}
