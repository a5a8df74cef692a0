/*
 * Tracks the character's age stored in game state and shows it in the scene. On start it reads the
 * levels config and subscribes to level rewards. A reward for a level marked to increase age adds
 * one to the stored age, unless the age is already at the maximum, and then applies the new age.
 * Applying the age pushes it to the animator and reparents the character under the AgeSlot whose
 * Age matches, or under the slot with the highest Age when none matches. UsePotion sets the age
 * directly and plays the grow-up scene, which switches the environment to Grow for ten seconds and
 * then restores the previous one.
 */
using System;
using System.Linq;
using MyBear.Config;
using MyBear.Enums;
using MyBear.Extension;
using MyBear.UI;
using UniRx;
using UnityDI;
using UnityEngine;
using UnityUi.Localization;

namespace Animation.Character
{
	public class AgeController : AnimationStateChange
	{
		/// <summary>
		/// Upper bound checked in SetAge for level growth; UsePotion assigns its value without
		/// checking it.
		/// </summary>
		public const int AgeMax = 6;
		public const int AgeMin = 1;
		[Dependency]
		public ConfigProviderProxy ConfigProviderProxy { get; set; }
		
		[Dependency]
		public MyBear.LevelController LevelController { get; set; }
		
		[Dependency]
		public MyBear.EnvironmentStateController StateController { get; set; }
		
		[Dependency]
		public MyBear.Ui.UiController UiController { get; set; }
		
		[Dependency]
		public PrefabProviderProxy PrefabProvider { get; set; }
		
		
		public AgeSlot CurrentSlot { get; private set; }

		private MyBear.Config.LevelsConfig _config;
		private const string AgeAnimator = "Age";
		private const string StartAgeAnimator = "Start_age";
		private const string FinishAgeAnimator = "Finish_age";
		private const string GrowAnimator = "Start_grow";

		protected override void StartVirtual ()
		{
			base.StartVirtual();
			_config = ConfigProviderProxy.ConfigProvider.LevelsConfig;
			LevelController.LvlRewardSubject.Subscribe(SetAge);
		}

		private void SetAge(int levelVal)
		{
			// A level value missing from the config logs an error and returns without touching
			// IncreasedAge.
			var level = _config.Levels.FirstOrDefault(x => x.LevelVal == levelVal);
			if (level == null)
			{
				Debug.LogError("[AgeController]: не найден левел");
				return;
			}
			// The cap is checked on GameStateProvider.Age while the increment goes through the
			// private Age property; IncreasedAge is cleared whenever the age does not grow.
			if (!level.IncreaseAge || GameStateProvider.Age == AgeMax)
			{
				GameStateProvider.Experience.IncreasedAge = false;
				return;
			}
			Age++;
			GameStateProvider.Experience.IncreasedAge = true;
			ApplyCurrentAge(EnvironmentStateController.CurrentState);
		}

		public void ApplyCurrentAge(EnviromentEnum enviroment)
		{
			// Skips the Empty environment, and while in bed skips every environment other than
			// Bedroom.
			if (enviroment == EnviromentEnum.Empty || (GameStateProvider.InBed && enviroment != EnviromentEnum.Bedroom))
			{
				return;
			}
			int age = Age;
			SetAnimatorAge(age);
			Debug.Log("[AgeController]: new age " + age);
			var slots = FindObjectsOfType<AgeSlot>();
			// With a single slot in the scene it is only recorded as current; the character is not
			// reparented.
			if (slots.Length == 1)
			{
				CurrentSlot = slots[0];
				return;
			}
			var slot = slots.FirstOrDefault(x => x.Age == age);
			if (slot == null)
			{
				// Max orders by AgeSlot.CompareTo, so with slots aged 1, 3 and 5 and age 6 the
				// character goes into the slot aged 5.
				InsertInSlot(slots.Max());
				return;
			}
			InsertInSlot(slot);
		}

		private void SetAnimatorAge(int age)
		{
			// The cast selects the float overload, so the Age parameter is written with SetFloat.
			SetHandlerSafe(AgeAnimator, (float) age);
		}

		public void UsePotion(float age)
		{
		    // The age before the potion becomes the grow scene's start age; a previous age of 0
		    // makes ShowGrowUpAnimation fall back to Age - 1.
		    int curAge = Age;
			Age = (int) age;
		    ApplyCurrentAge(EnvironmentStateController.CurrentState);
			ShowGrowUpAnimation(null, curAge);
		}

		private int Age
		{
			// Reads and writes the persisted character experience directly, so there is no
			// separate cached copy here.
			get { return GameStateProvider.GameState.CharacterParams.Experience.Age; }
			set { GameStateProvider.GameState.CharacterParams.Experience.Age = value; }
		}

		protected override void OnChangeEnviroment(EnviromentEnum enviroment)
		{
			ApplyCurrentAge(enviroment);
		}
			
		private void InsertInSlot(AgeSlot ageSlot)
		{
			// worldPositionStays is false, so the character keeps its local transform and takes on
			// the slot's placement.
			CharTransform.SetParent(ageSlot.transform, false);
			CurrentSlot = ageSlot;
		}

		public string GetSizeName()
		{
			// Ages 0 to 6 map to localized labels; any other value falls back to the baby label.
			switch (GameStateProvider.Age)
			{
				case 0:
					return Localization.Get("TX0356_BABY");
				case 1:
					return Localization.Get("TX0368_CHILD");
				case 2:
					return Localization.Get("TX0358_SCHOOLBOY");
				case 3:
					return Localization.Get("TX0359_TEENAGER");
				case 4:
					return Localization.Get("TX0361_YOUNGER");
				case 5:
					return Localization.Get("TX0360_STUDENT");
				case 6:
					return Localization.Get("TX0362_ADULT");
				default:
					return Localization.Get("TX0356_BABY");				
			}
		}

		public void ShowGrowUpAnimation(Action action = null, int startAge = 0)
		{
			UiController.HideAll();
			// Remembered before switching to Grow so that the timer callback can restore it.
			var lastState = EnvironmentStateController.CurrentState;
            StateController.ChangeState(EnviromentEnum.Grow);
			// A startAge of 0 means none was given; for example, with Age 4 the scene animates
			// from 3 to 4.
			SetGrowUpSceneAge(startAge == 0 ? Age - 1 : startAge, Age);
			// After the delay the UI is shown again, the optional callback runs, and then the
			// previous environment is restored, in that order.
			GrowUpTimer().Subscribe(unit =>
			{
				UiController.ShowAll();
				action.SafeInvoke();
				EnvironmentStateController.ChangeState(lastState);
			});
		}

		private void SetGrowUpSceneAge(int startAge, int finishAge)
		{
			SetHandlerSafe(GrowAnimator,true);
			SetHandlerSafe(StartAgeAnimator, startAge);
			SetHandlerSafe(FinishAgeAnimator, finishAge);
		}

		private IObservable<UniRx.Unit> GrowUpTimer()
		{
			// Emits a single Unit ten seconds after subscription.
			return UniRx.Observable.Delay(UniRx.Observable.ReturnUnit(), TimeSpan.FromSeconds(10));
		}
	}
}
