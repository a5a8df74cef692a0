/*
 * Base class for components that drive the character's animator when the environment changes. Init
 * must be called before anything else: it subscribes to environment changes and runs StartVirtual.
 * On each change it looks up the CharacterAnimationController again before the subclass reacts.
 * The SetHandlerSafe overloads write bool, float and int animator parameters, and do nothing until
 * a controller has been found.
 */
using MyBear;
using MyBear.Enums;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Animation.Character
{
	public abstract class AnimationStateChange : SceneObject
	{
		[Dependency]
		public EnvironmentStateController EnvironmentStateController{get;set;}
		
		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }
		
		private CharacterAnimationController _baseController;

		
		public void Init()
		{
			EnvironmentStateController.ChangeEnviroment += ChangeEnviroment;
			StartVirtual();
		}
		
		protected virtual void StartVirtual()
		{
		}
		

		private void ChangeEnviroment(EnviromentEnum enviroment)
		{
			// The lookup runs on every change, so a controller that appears along with the new
			// environment is picked up.
			_baseController = FindObjectOfType<CharacterAnimationController>();
			OnChangeEnviroment(enviroment);
		}

		protected virtual void OnChangeEnviroment(EnviromentEnum enviroment)
		{
			Debug.Log("[AnimationStateChange]: Eniroment Change");
		}

		protected void SetHandlerSafe(string state, bool value)
		{
			if (_baseController != null)
			{
				_baseController.Handler[state] = value;
			}
		}
			
		protected void SetHandlerSafe(string state, float value)
		{
			if (_baseController != null)
			{
				_baseController.Handler.Animator.SetFloat(state, value);
			}
		}
		
		protected void SetHandlerSafe(string state, int value)
		{
			if (_baseController != null)
			{
				_baseController.Handler.Animator.SetInteger(state, value);
			}
		}

		/// <summary>
		/// Unlike the setters, this reads the controller without a null check, so it is only usable
		/// after an environment change has found one.
		/// </summary>
		protected Transform CharTransform
		{
			get { return _baseController.transform; }
		}
	}
}
