/*
 * Points the player at the bedroom lamp and completes the step when the lamp is clicked. The
 * bubble is raised to local y 200, the skip button is hidden and the purity button is shown. The
 * lamp is looked up one frame after the step starts.
 */
using System;
using System.Linq;
using UpgardableItems = Config.MyBearConfig.Items.UpgardableItems;
using DRARITEC.Unity.Extensions;
using MyBear.Environment;
using MyBear.Upgrades;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class ClickToLampTutor : TutorialStep
	{
		private float _bubleHardCodePos = 200;
		
		public ClickToLampTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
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
					GameObject tutorBuble = ShowTutorBuble();
					tutorBuble.transform.SetLocalY(_bubleHardCodePos);
					tWindow.ButtonSkip.gameObject.SetActive(false);
					
					GameObject tutorObject = ShowTutorObject();

					TutorView.PurityButton.SetActive(true);
					// Declared outside the delayed callback so that disposal can tell whether the
					// lookup has run. It stays null if the step is disposed within that first
					// frame.
					BedroomLamp lamp = null;
					
					Observable.ReturnUnit()
						.DelayFrameSubscription(1)
						.Subscribe(
							unit =>
							{
								// First throws if no slot has the bedroom lamp category.
								UpgradableItemSlot item = UnityEngine.Object.FindObjectsOfType<UpgradableItemSlot>().First(x => x.Category == UpgardableItems.Categories.Lamp_Bedroom);
								// The finger points at the slot's lamp; the player's tap puts the bear to bed and ends the step.
								lamp = item.GetComponentInChildren<BedroomLamp>();
								ShowObjectOnButton(tutorObject, lamp.transform.position, true);
								lamp.LampClick += observer.OnCompleted;
							});
					
					return Disposable.Create(() =>
					{
						// The completion handler is removed only when it was added, that is, only
						// when the lamp was found.
						if (lamp != null)
							lamp.LampClick -= observer.OnCompleted;
						Dispose(tutorBuble, tutorObject, sWindow);
					});
				});
		}
	}
}
