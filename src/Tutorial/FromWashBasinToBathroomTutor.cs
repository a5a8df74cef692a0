/*
 * Sends the player from the wash basin back to the bathroom. The skip button is hidden and the
 * substate button turned on. One frame later the pointer is placed at the position of _source's
 * subscriber and then handed to _source. The step completes on the first environment change of any
 * kind.
 */
using System;
using MyBear;
using MyBear.Enums;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{	
	public class FromWashBasinToBathroomTutor : TutorialStep
	{
		public FromWashBasinToBathroomTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton,
			buble, tutorObject, id)
		{
		}

		[Dependency]
		public EnvironmentStateController EnvironmentStateController { get; set; }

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
					GameObject tutorObject = ShowTutorObject();

					SetSubstateButton(true);
					Observable.ReturnUnit()
						.DelayFrameSubscription(1)
						.Subscribe(unit =>
						{
							ShowObjectOnButton(tutorObject, _source.Subscriber.transform.position);
							ApplyTutorObjectPos();
							_source.SetObjSubscriber(tutorObject);
						});
					// The handler is stored in a variable so that disposal can remove exactly the
					// delegate that was added.
					Action<EnviromentEnum> onChange = e => observer.OnCompleted();
					EnvironmentStateController.ChangeEnviroment += onChange;
					return Disposable.Create(() =>
					{
						EnvironmentStateController.ChangeEnviroment -= onChange;
						Dispose(tutorObject, sWindow);
					});
				});
		}
	}	
}
