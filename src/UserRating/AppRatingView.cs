/*
 * The rate-the-app dialog. ShowReview asks whether the player likes the game: yes leads to the
 * rate page (store, later, never), no to the feedback page. Each answer raises its event and then
 * OnCloseAll; the close button raises OnCloseAll alone.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UserRating
{
	public class AppRatingView : MonoBehaviour
	{
		[SerializeField] private GameObject _reviewPage;
		[SerializeField] private Button _likeButton;
		[SerializeField] private Button _dislikeButton;
		[SerializeField] private GameObject _ratePage;
		[SerializeField] private Button _rateButton;
		[SerializeField] private Button _laterButton;
		[SerializeField] private Button _neverButton;
		[SerializeField] private GameObject _feedbackPage;
		[SerializeField] private Button _feedbackButton;
		[SerializeField] private Button _closeButton;

		public event Action GoToStore;
		public event Action GoToFeedback;
		public event Action RatePostponed;
		public event Action RateDeclined;
		public event Action OnCloseAll;

		public void Init()
		{
			_likeButton.onClick.AddListener(() => ShowPage(_ratePage));
			_dislikeButton.onClick.AddListener(() => ShowPage(_feedbackPage));
			_rateButton.onClick.AddListener(() => Answer(GoToStore));
			_laterButton.onClick.AddListener(() => Answer(RatePostponed));
			_neverButton.onClick.AddListener(() => Answer(RateDeclined));
			_feedbackButton.onClick.AddListener(() => Answer(GoToFeedback));
			_closeButton.onClick.AddListener(() => Answer(null));
		}

		public void ShowReview()
		{
			ShowPage(_reviewPage);
		}

		private void ShowPage(GameObject page)
		{
			_reviewPage.SetActive(page == _reviewPage);
			_ratePage.SetActive(page == _ratePage);
			_feedbackPage.SetActive(page == _feedbackPage);
		}

		private void Answer(Action answer)
		{
			answer?.Invoke();
			OnCloseAll?.Invoke();
		}
	}
}
