using MyBear.GameState;
using MyBear.UI.View;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace UserRating
{
	public class AppRatingViewController : SceneObject
	{
		[SerializeField] private string _appleStoreId = "YOUR_APPLE_APP_ID";
		[SerializeField] private string _googleStoreId = "YOUR_GOOGLE_PACKAGE_ID";
		private AppRatingView _ratingView;
		private StandartWindow _window;

		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }
		
		private void Start()
		{
			_window = GetComponent<StandartWindow>();
			
			_ratingView = gameObject.GetComponent<AppRatingView>();
			
			_ratingView.Init();
			_ratingView.GoToStore += OpenStoreUrl;
			_ratingView.GoToFeedback += OpenFeedbackForm;
			_ratingView.RatePostponed += OnRatePostponed;
			_ratingView.RateDeclined += OnRateDeclined;
			_ratingView.OnCloseAll += CloseReview;
			_ratingView.gameObject.SetActive(true);
			_ratingView.ShowReview();
		}

		private void OnRatePostponed()
		{
			GameStateProvider.GameState.RateAppState = Config.MyBearConfig.RateApp.RateAppConfig.State.Later;
		}

		private void OnRateDeclined()
		{
			GameStateProvider.GameState.RateAppState = Config.MyBearConfig.RateApp.RateAppConfig.State.Never;
		}

		private void CloseReview()
		{
			if (GameStateProvider.GameState.RateAppState == Config.MyBearConfig.RateApp.RateAppConfig.State.NotSet)
			{
				GameStateProvider.GameState.RateAppState = Config.MyBearConfig.RateApp.RateAppConfig.State.Later;
			}
			_window.Hide();
		}

		public void OpenFeedbackForm()
		{
			Application.OpenURL("mailto:support@studio.example");
		}

		private void OpenStoreUrl()
		{
			GameStateProvider.GameState.RateAppState = Config.MyBearConfig.RateApp.RateAppConfig.State.Rated;
			var url = string.Empty;
	#if UNITY_ANDROID
			url = $"market://details?id={_googleStoreId}";
	#else
			url = $"itms-apps://itunes.apple.com/app/{_appleStoreId}";
	#endif
			Application.OpenURL(url);
		}
	}
}
