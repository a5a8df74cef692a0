/*
 * Gives the player the prize taken from a chest: currency goes to the wallet (with a Soft_Plus or
 * Hard_Plus stat under the chest's stat key), a food goes to the food stock, a sticker goes to the
 * album hand and a sticker pack to the album's packs.
 */
using System.Linq;
using Config.MyBearConfig.Chest;
using MyBear.Album;
using MyBear.Consumable;
using MyBear.Eat;
using MyBear.Enums;
using MyBear.Game;
using MyBear.GameState;
using MyBear.Stat;
using MyBear.Store;
using MyBear.UI;
using UnityDI;
using UnityEngine;

namespace MyBear.Prize
{
	public class ChestPrizeFactory : DependencyObject
	{
		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }

		[Dependency]
		public ConfigProviderProxy ConfigProviderProxy { get; set; }

		[Dependency]
		public ConsumableFactory ConsumableFactory { get; set; }

		[Dependency]
		public AlbumStickerRandomizer AlbumStickerRandomizer { get; set; }

		private AlbumParams AlbumParams
		{
			get { return GameStateProvider.GameState.AlbumParams; }
		}

		public void Handle(ChestItem prize, string statKey)
		{
			var currency = prize as CurrencyItem;
			if (currency != null)
			{
				GameStateProvider.Money.AddMoney(currency.Currency, currency.CurrencyValue);
				StatSender.SendEvent(currency.Currency == Currencies.Soft ? GameEvents.Soft_Plus : GameEvents.Hard_Plus, new StatEvent(statKey));
				return;
			}

			var eat = prize as EatableItem;
			if (eat != null)
			{
				var eatable = ConfigProviderProxy.ConfigProvider.EatablesConfig.Eatables.FirstOrDefault(x => x.Id == eat.Id);
				if (eatable == null)
				{
					Debug.LogError("[ChestPrizeFactory] No eatable with id " + eat.Id);
					return;
				}
				ConsumableFactory.GetSubject(typeof(Eatable)).OnNext(new ConsumableItem(eatable, ConsumeEnum.Add));
				return;
			}

			if (prize is StickerItem)
			{
				// The same sticker the sticker store offers alone; the store picks another once it is owned.
				if (AlbumParams.HasSticker(AlbumStickerRandomizer.SingleSticker))
					AlbumStickerRandomizer.SetSpecialSlotSingleSticker();
				AlbumParams.AddNewSticker(AlbumStickerRandomizer.SingleSticker);
				return;
			}

			if (prize is StickerPackItem)
				AlbumParams.AddStickerPacks(1);
		}
	}
}
