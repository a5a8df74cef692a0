/*
 * Offers to cover a soft-currency shortfall with hard currency. It opens the buy-soft-for-hard
 * window on top of the current ones and shows the hard amount from CurrencyStock. When the buy
 * button is pressed, it hides that window and starts a hard-currency purchase through the given
 * default store.
 */
using System.Globalization;
using MyBear.GameState;
using MyBear.Store;
using MyBear.Ui;
using MyBear.UI;
using MyBear.UI.View;
using MyBear.UI.View.Currency;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityDI;

namespace MyBear.Currency
{
	public class NotEnoughCurrencyController : Game.DependencyObject
	{
		[Dependency]
		public ConfigProviderProxy ConfigProviderProxy { get; set; }

		[Dependency]
		public UiController UiController { get; set; }

		[Dependency]
		public PrefabProviderProxy PrefabProviderProxy { get; set; }

	    [Dependency]
	    public CurrencyStock CurrencyStock { get; set; }

		public void NotEnougSoft( int money, NotEnoughCurrencyStore store, System.Action buyAction, DefaultStore defaultStore )
		{
		    var go = UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.BySoftForHard, new ShowParams()
		    {
                ChangeStateToEmpty = false,
                HidePreviousWindows = false,
            });
		    
		    var view = go.GetComponent<SoftByHardView>();

		    // The hard amount is worked out once here, and the same value is both shown and
		    // bought.
		    var hard = CurrencyStock.GetHardBySoft(money);

		    view.NeedHard.text = hard.ToString(CultureInfo.InvariantCulture);

		    view.BuyHard.onClick.AddListener(() =>
		    {
		        view.GetComponent<Window>().Hide();
		        // buyAction is passed as both callback arguments of Buy.
		        defaultStore.Buy(new Purchase(hard,Currencies.Hard),buyAction,buyAction);
            });
		}

	    
	}
}
