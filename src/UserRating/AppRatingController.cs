/*
 * Offers the rate-the-app window when a moment listed in RateAppConfig comes: a new level, the
 * reward of an album block or of an album page. A player who rated or declined is not asked again;
 * one who chose later is asked at the next listed moment. A moment offers the window once a session.
 */
using System.Collections.Generic;
using Config.MyBearConfig.RateApp;
using MyBear.GameState;
using MyBear.UI;
using MyBear.Ui;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace UserRating
{
	public class AppRatingController : SceneObject
	{
		public enum ShowCondition
		{
			AlbumBlock,
			AlbumPage,
			NewLevel
		}

		private readonly HashSet<KeyValuePair<ShowCondition, int>> _asked = new HashSet<KeyValuePair<ShowCondition, int>>();

		[Dependency]
		public ConfigProviderProxy ConfigProviderProxy { get; set; }

		[Dependency]
		public PrefabProviderProxy PrefabProviderProxy { get; set; }

		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }

		[Dependency]
		public UiController UiController { get; set; }

		/// <summary>
		/// value is the block index for AlbumBlock, the new level for NewLevel; AlbumPage ignores it.
		/// </summary>
		public void ShowRateAppWindow(ShowCondition condition, int value)
		{
			var state = GameStateProvider.GameState.RateAppState;
			if (state == RateAppConfig.State.Rated || state == RateAppConfig.State.Never)
			{
				return;
			}

			if (!IsMomentToAsk(condition, value) || !_asked.Add(new KeyValuePair<ShowCondition, int>(condition, value)))
			{
				return;
			}

			UiController.ShowWindow(PrefabProviderProxy.PrefabProvider.RateAppWindow,
				new ShowParams {HidePreviousWindows = false, ChangeStateToEmpty = false});
		}

		private bool IsMomentToAsk(ShowCondition condition, int value)
		{
			var config = ConfigProviderProxy.ConfigProvider.RateAppConfig;
			switch (condition)
			{
				case ShowCondition.AlbumBlock:
					return config.AlbumBlocks.Contains(value);
				case ShowCondition.AlbumPage:
					return config.AlbumPage;
				case ShowCondition.NewLevel:
					return config.Levels.Contains(value);
				default:
					return false;
			}
		}
	}
}
