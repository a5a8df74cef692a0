/*
 * Builds every tutorial step and plays them in order with Observable.Concat, unless the saved
 * state marks the tutorial complete. Each step's Create body runs only when Concat subscribes to
 * it, after the previous step completes, so a step's setup happens when its turn comes. Any item
 * emitted by a step, which the steps with a skip button do on skip, disposes the whole chain. The
 * finish step then plays on its own, after which the navigation objects are re-enabled. The first
 * environment change records which navigation objects exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.MyBearConfig.GameTutorial;
using JetBrains.Annotations;
using MyBear;
using MyBear.Environment;
using MyBear.GameState;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityDI.SceneObjectBinding;
using UnityEngine.SceneManagement;
using Tutorial;
using UnityObject = UnityEngine.Object;
using DRARITEC.Unity.Extensions;
using MyBear.Enums;
namespace Tutorial
{
	public class GameTutorialController : SceneObject
	{
		[SerializeField]
		private List<GameObject> _butonsList;

		[SerializeField]
		private GameObject _buble;

		[SerializeField]
		private GameObject _tutorObj;

		[Dependency]
		public EnvironmentStateController EnvironmentStateController { get; set; }
		
		[Dependency]
		public MyBear.Ui.UiController UiController { get; set; }
		
		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }
		
		/// <summary>
		/// The subscription to the whole step chain; disposing it ends the tutorial.
		/// </summary>
		IDisposable _tutor;
		private List<NavigationObject> _navigationObjects = new List<NavigationObject>();
		 
		public void Init()
		{
			// Returning here leaves the environment handler unregistered, so the navigation list
			// stays empty.
			if (GameStateProvider.GameState.TuttorialComplete)
			{
				return;
			}
			EnvironmentStateController.ChangeEnviroment += EnvironmentStateControllerOnChangeEnviroment;
			// All steps share the first button as their skip button and the same pointer. Steps 7
			// to 10, 12 and 13 get no bubble.
			StartWaitTutor startWaitTutor = new StartWaitTutor();
			CharSwipeTutor charSwipeTutor = new CharSwipeTutor(_butonsList[0], _buble, _tutorObj, 3);
			GoToKitchenTutor goToKitchenOne = new GoToKitchenTutor(_butonsList[0], _buble, _tutorObj, 4);
			FeedTutor feedTutor = new FeedTutor(_butonsList[0], _buble, _tutorObj, 5);
			GoToBathroomTutor goToBathroom = new GoToBathroomTutor(_butonsList[0], _buble, _tutorObj, 6);
			GoToWashBasinTutor goToWashBasin = new GoToWashBasinTutor(_butonsList[0], null, _tutorObj, 7);
			CleanerTutor cleanerTutor = new CleanerTutor(_butonsList[0], null, _tutorObj, 8);
			BrushTutor brushTutor = new BrushTutor(_butonsList[0], null, _tutorObj, 9);
			FromWashBasinToBathroomTutor fromWashBasinToBathroom = new FromWashBasinToBathroomTutor(_butonsList[0], null, _tutorObj, 10);
			GoToBathHubTutor goToBathHubTutor = new GoToBathHubTutor(_butonsList[0], _buble, _tutorObj, 11);
			SoapTutor soapTutor = new SoapTutor(_butonsList[0], null, _tutorObj, 12);
			ShowerTutor showerTutor = new ShowerTutor(_butonsList[0], null, _tutorObj, 13);
			GoToBedroomTutor bedroomTutor = new GoToBedroomTutor(_butonsList[0], _buble, _tutorObj, 14);
			ClickToLampTutor lampTutor = new ClickToLampTutor(_butonsList[0], _buble, _tutorObj, 15);
			GetLevelTutor getLevelTutor = new GetLevelTutor();
			
			EditNameTutor editNameTutor = new EditNameTutor(_butonsList[0], _buble, _tutorObj, 17);
			TuttorialFinishStep finishStep = new TuttorialFinishStep();
			
			// Play order follows the argument order, not the ids: the name edit (id 17) runs right
			// after the opening wait.
			_tutor = Observable.Concat(
				startWaitTutor.PlayTutorialStep(),
				 editNameTutor.PlayTutorialStep(),
				charSwipeTutor.PlayTutorialStep(),
				goToKitchenOne.PlayTutorialStep(),
				feedTutor.PlayTutorialStep(),
				goToBathroom.PlayTutorialStep(),
				goToWashBasin.PlayTutorialStep(),
				cleanerTutor.PlayTutorialStep(),
				brushTutor.PlayTutorialStep(),
				fromWashBasinToBathroom.PlayTutorialStep(),
				goToBathHubTutor.PlayTutorialStep(),
				soapTutor.PlayTutorialStep(),
				showerTutor.PlayTutorialStep(),	
				bedroomTutor.PlayTutorialStep(),
				lampTutor.PlayTutorialStep(),
				finishStep.PlayTutorialStep(),
				getLevelTutor.PlayTutorialStep()
			).Subscribe(
				unit =>
				{
					// Disposing the chain runs the current step's cleanup and prevents any later
					// step from starting.
					_tutor.Dispose();
					finishStep.PlayTutorialStep()
						.DoOnCompleted(() =>
						{
							// Re-enables the navigation objects recorded at the first environment
							// change; the list is empty if no change happened before the skip.
							_navigationObjects.ForEach(x => { x.enabled = true;  });
						})
						.Subscribe();
					GameStateProvider.Experience.SetDebugValue(0f);
				});
		}
		
		private void EnvironmentStateControllerOnChangeEnviroment(EnviromentEnum enviromentEnum)
		{
			// Unsubscribes itself, so the list is filled only once, on the first environment
			// change.
			EnvironmentStateController.ChangeEnviroment -= EnvironmentStateControllerOnChangeEnviroment;
			_navigationObjects = UnityObject.FindObjectsOfType<NavigationObject>().ToList();
		}
	}

}
