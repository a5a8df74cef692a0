/*
 * Sends the player from the kitchen to the bathroom. It plays the configured animation if a key is
 * set, disables the hunger button and sets both purity values to 0. It then shows the purity
 * button with the pointer on it. The first environment change completes the step. Disposal removes
 * that handler and hides the bubble, pointer and window.
 */
using System;
using DRARITEC.Unity.Extensions;
using MyBear;
using MyBear.Upgrades;
using UnityDI;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class GoToBathroomTutor : TutorialStep
	{
		private float _bubleHardCodePos = 200f;
		
		public GoToBathroomTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton,
			buble, tutorObject, id)
		{
			// Set at construction, before any playback, so that it is in place whenever the step
			// runs.
			LocKey = "TX0132";
		}
		[Dependency]
		public EnvironmentStateController EnvironmentStateController { get; set; }
		
		public override IObservable<Unit> PlayTutorialStep()
		{
			return Observable.Create<Unit>(
				observer =>
				{
					if (Config.AnimKey != string.Empty)
					{
						Character.GetComponent<Animation.Character.CharacterAnimationController>().Handler[Config.AnimKey] = true;
					}
					
					var sWindows = ShowSkipButton();
					GameTutorialView tWindow = sWindows.Item1;
					StandartWindow sWindow = sWindows.Item2;
					TutorView.HungerButton.GetComponent<Button>().interactable = false;
					tWindow.ButtonNext.GetComponent<Image>().enabled = false;
					GameObject tutorBuble = ShowTutorBuble();
					tutorBuble.transform.SetLocalY(_bubleHardCodePos);
					tWindow.ButtonSkip.onClick.AddListener(() =>
					{
						observer.OnNext(Unit.Default);
						SendEvent();
					});
					GameObject tutorObject = ShowTutorObject();
					// Setting purity and the purity face to 0 gives the player a reason to go
					// clean the bear; the purity button is then made visible for the pointer.
					GameStateProvider.Purity.SetDebugValue(0);
					GameStateProvider.PurityFace.SetDebugValue(0);
					TutorView.PurityButton.SetActive(true);
					// Placed immediately rather than one frame later as in other steps, because
					// the target is a TutorView button rather than a scene object found by search.
					ShowObjectOnButton(tutorObject,TutorView.PurityButton.transform.position, false);
					
	
					Action<EnviromentEnum> onChange = e => { observer.OnCompleted(); 	};
					EnvironmentStateController.ChangeEnviroment += onChange;
					
					return Disposable.Create(() =>
					{
						EnvironmentStateController.ChangeEnviroment -= onChange;
						Dispose(tutorBuble, tutorObject, sWindow);
					});
				});
		}
	}
}
