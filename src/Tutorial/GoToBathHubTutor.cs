/*
 * Leads the player from the bathroom to the bathtub. One frame after the step starts, the bathtub
 * slot's navigation is unblocked and the washbasin slot's is blocked, so only the bathtub accepts
 * the click. The pointer is placed at the bathtub's TutorPosFinish anchor. Any environment change
 * completes the step, and disposal removes that handler and hides the bubble, pointer and window.
 * Skip emits an item instead, which ends the whole tutorial in the controller.
 */
using MyBear.Upgrades;
using UnityDI;
using UpgardableItems = Config.MyBearConfig.Items.UpgardableItems;
using MyBear;
using MyBear.Enums;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using MyBear.Environment;
using System;
using System.Linq;
using UnityObject = UnityEngine.Object;

namespace Tutorial
{
	public class GoToBathHubTutor : TutorialStep
	{
		public GoToBathHubTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton,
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
					GameObject tutorBuble = ShowTutorBuble();
					tWindow.ButtonSkip.onClick.AddListener(() =>
					{
						observer.OnNext(Unit.Default);
						SendEvent();
					});
					GameObject tutorObject = ShowTutorObject();
					Observable.ReturnUnit()
						.DelayFrameSubscription(1).Subscribe(unit =>
						{
							// Both First lookups throw if no slot of that category exists; each
							// call scans all slots again.
							UpgradableItemSlot bathUpgradable = UnityObject.FindObjectsOfType<UpgradableItemSlot>()
								.First(x => x.Category == UpgardableItems.Categories.Bathtub_Bathroom);
							bathUpgradable.GetComponent<SleepNavigationObject>().BlockClick = false;
							UpgradableItemSlot washBasinUpgradable = UnityObject.FindObjectsOfType<UpgradableItemSlot>()
								.First(x => x.Category == UpgardableItems.Categories.Washbasin_Bathroom);
							washBasinUpgradable.GetComponent<SleepNavigationObject>().BlockClick = true;
							// Unlike the direct button positions used elsewhere, this world
							// position is converted with GetTutorObjPos before the pointer is
							// shown there.
							Vector3 pos = GetTutorObjPos(bathUpgradable.TutorPosFinish.transform.position);
							ShowObjectOnButton(tutorObject, pos, false);
							ApplyTutorObjectPos();
						});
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
