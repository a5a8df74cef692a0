/*
 * Raises experience to exactly the level-2 threshold by sending the difference on the experience
 * subject. For example, with a threshold of 100 and 30 current experience, it sends 70. The step
 * emits no item and does not complete.
 */
using System;
using System.Linq;
using MyBear;
using MyBear.UI.View;
using MyBear.UI.View.Tutorial;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class GetLevelTutor : TutorialStep
	{
		public GetLevelTutor(GameObject skipButton, GameObject buble, GameObject tutorObject, int id) : base(skipButton, buble,
			tutorObject, id)
		{
		}

		/// <summary>
		/// Used for steps that need no skip button, bubble or pointer.
		/// </summary>
		public GetLevelTutor()
		{
		}

		[Dependency]
		public LevelController LevelController { get; set; }
		
		public override IObservable<Unit> PlayTutorialStep()
		{
			return Observable.Create<Unit>(
				observer =>
				{
					 // First throws if the level config has no entry with LevelVal 2.
					 var levelData = ConfigProviderProxy.LevelConfig.Levels.First(x => x.LevelVal == 2);
					 int levelExp = levelData.Experience;
					 float currentExp = GameStateProvider.Experience.Value;
					 float expChange = levelExp - currentExp;
					 GameStateProvider.Experience.Subject.OnNext(expChange);
					
					 return Disposable.Empty;
				});
			
		}
	}
}
