/*
 * Generic contract to init with TSettings, reset, and get or set settings.
 */
namespace MyBear.UI.View.FoodMarket
{
	public interface IInitable<TSettings>
	{
		void Init(TSettings settings);
		void Reset();
		TSettings Settings { get; set; }
	}
}
