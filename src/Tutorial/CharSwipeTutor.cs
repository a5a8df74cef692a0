/*
 * Runs the swipe step, in which the pointer slides between the bear's top and bottom anchors until
 * the happiness slider reaches the step's threshold. The step first sends -81 on the happiness
 * subject, then checks the slider on every later value from that subject. When the slider first
 * reaches the threshold, the pointer is hidden and the step waits for the experience subject
 * before completing. Pressing skip emits an item instead.
 */
using System;
using DG.Tweening;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class CharSwipeTutor : TutorialStep
	{
		private const float DoMoveTime = 2.0f;

		public CharSwipeTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton,
			buble, tutorObject, id)
		{
		
		}

		public override IObservable<Unit> PlayTutorialStep()
		{
			return Observable.Create<Unit>(observer =>
			{
				var sWindows = ShowSkipButton();
				GameTutorialView tWindow = sWindows.Item1;
				StandartWindow sWindow = sWindows.Item2;
				tWindow.ButtonNext.GetComponent<Image>().enabled = false;
				GameObject tutorBuble = ShowTutorBuble();

				tWindow.ButtonSkip.onClick.AddListener(() =>
				{
					observer.OnNext(Unit.Default);
					SendEvent();
				});
				GameObject tutorObject = ShowTutorObject();
				// The pointer starts at the top anchor; the tween below moves it to the bottom
				// anchor and back, each leg taking DoMoveTime (2 s), with no end.
				tutorObject.transform.position = GetTutorObjPos(Character.Top.transform.position);

				tutorObject.transform.DOMove(GetTutorObjPos(Character.Bot.transform.position), DoMoveTime)
					.SetLoops(-1, LoopType.Yoyo);

				GameStateProvider.Happiness.Subject.OnNext(-81);

				// Both subscriptions are tied to the pointer object with AddTo, so they are
				// released when that object is destroyed.
				GameStateProvider.Happiness.Subject.Subscribe(f =>
				{
					// The finger is hidden the first time the slider is full, so the step waits for the experience only once.
					if (tutorObject.activeSelf && TutorView.HappinesButton.GetComponentInChildren<Slider>().value >= StepCompleteSliderValue)
					{
						HideTutorObject(tutorObject);
						TutorView.Slider.ExpStapSubject.Subscribe(unit =>
						{
							observer.OnCompleted();
						}).AddTo(tutorObject);
					}
				}).AddTo(tutorObject);
				return Disposable.Create(() =>
				{
					Dispose(tutorBuble, tutorObject, sWindow);
				});
			});
		}
	}
}
