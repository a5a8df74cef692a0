/*
 * Opens the name-edit panel through the injected controller and completes the step when that
 * window closes. No skip button, bubble or pointer is shown.
 */
using System;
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
using MyBear;
using MyBear.Upgrades;
using Tutorial;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;

namespace Tutorial
{
	public class EditNameTutor : TutorialStep
	{
		public EditNameTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
			tutorObject, id)
		{
		}
		/// <summary>
		/// Filled by UnityDI injection; it must be set before the returned observable is
		/// subscribed, because the panel is opened inside Create.
		/// </summary>
		[Dependency]
		public EditNameController EditNameController { get; set; }
		
		public override IObservable<Unit> PlayTutorialStep()
		{
			return Observable.Create<Unit>(observer =>
			{
				StandartWindow window = EditNameController.ShowNameEditPanel();
				window.Close += () => { observer.OnCompleted();};
				// Disposal does nothing here. The panel is neither closed nor unhooked when the
				// step is disposed.
				return Disposable.Empty;
				
			});
		}
	}
}
