/*
 * Runs the feeding step. Experience is set to 1, one eatable from the step's configured list is
 * added, and the pointer slides between a plate item and the bear's face. The step completes on
 * the first item the eatable consumable subject emits to its subscription, since the callback
 * ignores the item. When the step is disposed, the chosen eatable is removed from the available
 * food, whether it was eaten or the step was skipped.
 */
using System;
using System.Linq;
using MyBear.Upgrades;
using UnityDI;
using Config.MyBearConfig.GameTutorial;
using DG.Tweening;
using JetBrains.Annotations;
using MyBear.Consumable;
using MyBear.Eat;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.UI.View;
using MyBear.UI.View.KitchenTable;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.Video;
using Animation.Character;
using DRARITEC.Generic.Extensions;
using DRARITEC.Unity.Extensions;
using Tutorial;
using UnityEngine.UI;

namespace Tutorial
{
	public class FeedTutor : TutorialStep
	{
		private float _bubleHardCodePos;
		
		public FeedTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
			tutorObject, id)
		{
		}

		[Dependency]
		public ConsumableFactory ConsumableFactory { get; set; }
		
		public override IObservable<Unit> PlayTutorialStep()
		{
			return Observable.Create<Unit>(observer =>
			{	
				// Text steps put the bubble at local y 200; every other step type puts it at 250.
				_bubleHardCodePos = Config.StepType == StepType.Text ? 200 : 250;
				var sWindows = ShowSkipButton();
				GameTutorialView tWindow = sWindows.Item1;
				StandartWindow sWindow = sWindows.Item2;
				GameStateProvider.Experience.SetDebugValue(1);
				tWindow.ButtonNext.GetComponent<Image>().enabled = false;
				GameObject tutorBuble = ShowTutorBuble();
				tutorBuble.transform.SetLocalY(_bubleHardCodePos);
				tWindow.ButtonSkip.onClick.AddListener(() =>
				{
					observer.OnNext(Unit.Default);
					SendEvent();
				});
				GameObject tutorObject = ShowTutorObject();
				
				// The config holds comma-separated ids; for "3,7", either "3" or "7" is picked.
				// First throws if no configured eatable has that id.
				string id = Config.ItemsId.Split(',').RandomElement();
				Eatable eat = ConfigProviderProxy.ConfigProvider.EatablesConfig.Eatables.First(x => x.Id == id);
				var consumableSubject = ConsumableFactory.GetSubject(typeof(Eatable));
				consumableSubject.OnNext(new ConsumableItem(eat, ConsumeEnum.Add));
				consumableSubject.Subscribe(
					consumable => { observer.OnCompleted(); });

				Vector3 mouthPos = GetTutorObjPos(Character.FaceCenter.transform.position);
				
				// Uses the first table item whose GroupId is not empty as the pointer's start
				// point; First throws if there is none.
				var plateItem = UnityEngine.Object.FindObjectsOfType<TableItem>().First(x => x.GroupId.IsNotEmpty());
				
				Observable.ReturnUnit()
					.DelayFrameSubscription(1)
					.Subscribe(unit =>
					{
						tutorObject.transform.position = plateItem.transform.position;
						// Loops forever as a yoyo, with a 2 s leg from the plate to the mouth and
						// 2 s back.
						tutorObject.transform.DOMove(mouthPos, 2f)
							.SetLoops(-1, LoopType.Yoyo);

						// An empty AnimKey means the step plays no animation; otherwise that
						// animation flag is set on the bear.
						if (Config.AnimKey != string.Empty)
						{
							Character.GetComponent<CharacterAnimationController>().Handler[Config.AnimKey] = true;
						}

					});
				
				return Disposable.Create(() =>
				{
					GameStateProvider.GameState.ItemsParams.FoodParams.AvailableEat.Remove(eat);
					Dispose(tutorBuble, tutorObject, sWindow);
				});
			});
		}
	}
}
