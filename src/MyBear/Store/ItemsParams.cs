/*
 * Groups a player's food, clothing and chest parameters, all created in the constructor so none
 * starts null; only ChestsParams can be replaced later.
 */
namespace MyBear.Store
{
    using MyBear.Chests;
    using MyBear.Food;

    public class ItemsParams
    {
        public ItemsParams()
        {
            FoodParams = new FoodParams();
            ClothesParams = new ClothesParams();
            ChestsParams = new ChestsParams();
        }

        public ClothesParams ClothesParams { get; private set; }
        public FoodParams FoodParams { get; private set; }
        public ChestsParams ChestsParams { get; set; }
    }
}
