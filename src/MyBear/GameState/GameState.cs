/*
 * Holds one player's saved data and builds a fresh save. The parameterless constructor leaves
 * every nested object null so it can be filled from stored data. GameState(true) creates each
 * part, adds the starting coins and a localized default name, and then adds upgrade entries for
 * four rooms, each with its list of upgradeable furniture categories. GameState(false) leaves the
 * same fields unset as the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using MyBear.Character;
using MyBear.Upgrades.UpgradeState;
using UnityUi.Localization;

namespace MyBear.GameState
{
	public class GameState
	{
		/// <summary>
		/// Every new instance starts at 1, whichever constructor builds it.
		/// </summary>
		public int Version = 1;
		public bool TuttorialComplete;
		public bool MovieShown = false;
	    public bool IsAnyPurchaseSucceeded = false;

		public string Name;

        public global::Config.MyBearConfig.RateApp.RateAppConfig.State RateAppState;

        public CharacterParams CharacterParams;
        
        public Store.ItemsParams ItemsParams;

        public Store.Money Money;

        public UpgradeParams UpgradeParams;

        public Minigames.MinigamesParams MinigamesParams;

		public Album.AlbumParams AlbumParams;

	    public DateTime LastGameEnd;

        public global::Config.MyBearConfig.DefferredOffer.DefferredGameState CurrentOffer;
        
        /// <summary>
        /// Newtonsoft.Json uses a public parameterless constructor by default and then sets the
        /// fields from the saved JSON, so nothing is created here.
        /// </summary>
        public GameState()
        {
        }

		public GameState(bool firstInit)
		{
			if (firstInit)
			{
				// UpgradeParams must exist before InitUpgradesParams runs at the end of this
				// block.
				UpgradeParams = new UpgradeParams();
				ItemsParams = new Store.ItemsParams();
				CharacterParams = new CharacterParams();
				Money = new Store.Money();
				// A new save starts with 50 soft and 10 hard currency.
				Money.AddMoney(Store.Currencies.Soft, 50);
				Money.AddMoney(Store.Currencies.Hard, 10);
				MinigamesParams = new Minigames.MinigamesParams();
				AlbumParams = new Album.AlbumParams();
				// The default name is read from the localization table, so it is in the language
				// active when the save is created.
				Name = Localization.Get("TX0023_SETTINGS_KESHA");

				InitUpgradesParams(UpgradeParams);
			}
		}

		private void InitUpgradesParams(UpgradeParams upgradeParams)
		{
			// Only these four rooms get entries here. Bath, Wath, Customroom and Grow are not
			// added, although the switch below accepts them with no categories.
			upgradeParams.UpgradeState.Add(new EnviromentParams { Enviroment = Enums.EnviromentEnum.Playroom });
			upgradeParams.UpgradeState.Add(new EnviromentParams { Enviroment = Enums.EnviromentEnum.Kitchen });
			upgradeParams.UpgradeState.Add(new EnviromentParams { Enviroment = Enums.EnviromentEnum.Bathroom });
			upgradeParams.UpgradeState.Add(new EnviromentParams { Enviroment = Enums.EnviromentEnum.Bedroom });

			foreach (var enviroment in upgradeParams.UpgradeState)
			{
				// Each entry gets a new empty list, replacing any list it already had, before its
				// room's categories are added.
				enviroment.CategoryParams = new List<CategoryParametr>();
				switch (enviroment.Enviroment)
				{
					case Enums.EnviromentEnum.Kitchen:
						AddKitchenParams(enviroment);
						break;
					case Enums.EnviromentEnum.Playroom:
						AddPlayroomParams(enviroment);
						break;
					case Enums.EnviromentEnum.Bathroom:
						AddBathroom(enviroment);
						break;
                    case Enums.EnviromentEnum.Bedroom:
                        AddBedroom(enviroment);
                        break;
                    case Enums.EnviromentEnum.Bath:
				        break;
				    case Enums.EnviromentEnum.Wath:
                        break;
				    case Enums.EnviromentEnum.Customroom:
				        break;
				    case Enums.EnviromentEnum.Grow:
				        break;
				    default:
						// Any enum value the switch does not list throws, which stops a new save
						// from being built.
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		private void AddPlayroomParams(EnviromentParams enviromentParamse)
		{
			// The playroom gets five categories and each other room gets four; every
			// CategoryParametr starts from its default values apart from Category.
			enviromentParamse.CategoryParams.Add(new CategoryParametr() {Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Album_Playroom});
			enviromentParamse.CategoryParams.Add(new CategoryParametr() { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Floor_Playroom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr() { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Rug_PlayRoom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr() { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Window_Playroom});
            enviromentParamse.CategoryParams.Add(new CategoryParametr() { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Computer_Playroom });
        }

		private void AddKitchenParams(EnviromentParams enviromentParamse)
		{
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Tablecloth_Kitchen });
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Countertop_Kitchen });
            enviromentParamse.CategoryParams.Add(new CategoryParametr {Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Wallpapers_Kitchen});
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Window_Kitchen });
        }

		private void AddBathroom(EnviromentParams enviromentParamse)
		{
			enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Bathtub_Bathroom});
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Floor_Bathroom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Wallpapers_Bathroom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Washbasin_Bathroom });
        }

        private void AddBedroom(EnviromentParams enviromentParamse)
        {
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Bed_Bedroom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Bedding_Bedroom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Lamp_Bedroom });
            enviromentParamse.CategoryParams.Add(new CategoryParametr { Category = global::Config.MyBearConfig.Items.UpgardableItems.Categories.Wallpapers_Bedroom });
        }
    }
}
