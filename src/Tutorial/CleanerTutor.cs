/*
 * Guides the player through using the cleaner. The skip button is hidden, the purity button shown
 * and the substate button turned off. One frame later the cleaner and brush are found, the brush's
 * intro sequence is stopped and the brush is disabled. The pointer then flies from the screen's
 * top-right corner to the cleaner. While the cleaner is in use, the pointer circles at the bear's
 * left anchor; when use stops, it flies to the cleaner again. The cleaner's Complete event stops
 * the cleaner and ends the step.
 */
using System;
using DG.Tweening;
using MyBear.UI.View;
using MyBear.UI.View.Bathroom;
using MyBear.UI.View.Tutorial;
using Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class CleanerTutor : TutorialStep
	{
		/// <summary>
		/// The current fly-to-cleaner tween and the current rotation are kept in fields so that
		/// each Use callback can stop whatever the previous call started.
		/// </summary>
		private Tween _tweenToCleaner;
		private IDisposable _faceRotate; 
		public CleanerTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
			tutorObject, id)
		{
		}


		public override IObservable<Unit> PlayTutorialStep()
		{
			return Observable.Create<Unit>(
				observer =>
				{
					var sWindows = ShowSkipButton();
					GameTutorialView tWindow = sWindows.Item1;
					StandartWindow sWindow = sWindows.Item2;
					tWindow.ButtonNext.GetComponent<Image>().enabled = false;
					tWindow.ButtonSkip.gameObject.SetActive(false);
					TutorView.PurityButton.SetActive(true);
					SetSubstateButton(false);

					GameObject tutorObject = ShowTutorObject();

					Observable.ReturnUnit()
						.DelayFrameSubscription(1)
						.Subscribe(unit =>
					{
						Cleaner cleaner = UnityEngine.Object.FindObjectOfType<Cleaner>();
						ITutorialObject cleanerTutor = cleaner as ITutorialObject;
						Vector3 startPos = cleanerTutor.StartTutorPos;
						Brush brush = UnityEngine.Object.FindObjectOfType<Brush>();
						brush.KillInitSequenceTutor();
						
						brush.enabled = false;
						// Viewport (1,1) is the top-right corner of the screen; converted to
						// screen pixels, it becomes the pointer's starting point.
						Vector3 endPos = Camera.main.ViewportToScreenPoint(new Vector3(1,1,Camera.main.nearClipPlane));
						tutorObject.transform.position = endPos;
						_tweenToCleaner = PlayCleanerTween(tutorObject, startPos);
						cleanerTutor.Use += b =>
						{
							if (b)
							{
								// Kill(false) stops the tween where it is, without jumping to its
								// end position, before the pointer is moved to the bear.
								_tweenToCleaner.Kill(false);
								tutorObject.transform.localScale = Vector3.one;
								tutorObject.transform.position = GetTutorObjPos(Character.LeftPos);
								_faceRotate = RotateTutorObject();
							}
							else
							{
								// Null when use ends before it ever started, because no rotation
								// exists yet.
								if (_faceRotate != null)
								{
									_faceRotate.Dispose();
								}
								 
								tutorObject.transform.localScale = Vector3.one;
								_tweenToCleaner = PlayCleanerTween(tutorObject, startPos);
							}
						};
						cleanerTutor.Complete += () =>
						{
							// Shuts the cleaner down and closes any drag in progress, passing null
							// as the event data, before the next step runs.
							cleaner.KillInitSequenceTutor();
							cleaner.enabled = false;
							cleaner.OnEndDrag(null);
							observer.OnCompleted();
						};
					});
					return Disposable.Create(() => { Dispose(tutorObject, sWindow); });
				});
		}

		private Tweener PlayCleanerTween(GameObject tutorObject, Vector3 startPos)
		{
			 return ShowObjectOnButton(tutorObject, startPos, true);
		}
	}
}
