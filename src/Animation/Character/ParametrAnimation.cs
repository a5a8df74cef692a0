/*
 * Plays a need animation when its tracked parameter is at or below a critical value. The value is
 * cached from the parameter's ValueChanged event. Update either sets the trigger and defers the
 * callback until the body animation state is left, or calls the callback at once when the value is
 * above the threshold or the character is following the finger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyBear.Character;
using UnityEngine;
using BaseAnimationController = DRARITEC.Animation.BaseAnimationController;

namespace Animation.Character
{
	public class ParametrAnimation
	{
		private Parametr _parametr;
		private readonly string _trigerName;
		private readonly float _activateValue;
		private float _currentValue;
		private readonly BaseAnimationController _controller;

		List<string> _leaveHandlers = new List<string>();
		
		public ParametrAnimation( Parametr parametr, string trigerName, float activateValue, BaseAnimationController controller)
		{
			_parametr = parametr;
			_trigerName = trigerName;
			_activateValue = activateValue;
			_currentValue = parametr.Value;
			_controller = controller;
			parametr.ValueChanged += ParametrOnValueChanged;
		}

		public void Update(Action callback)
		{
			// For example, with activateValue 20 a cached value of 15 plays the trigger and 25
			// skips it.
			if (_currentValue <= _activateValue && !_controller.Handler["Follow"])
			{
				// The state name is built from the trigger, for example Hungry becomes
				// Body_anim.hungry.
				var name = "Body_anim." + _trigerName.ToLower();
				// The leave handler is registered once per state name, so later plays reuse the
				// callback passed the first time.
				if (!_leaveHandlers.Contains(name))
				{
					_controller.Handler.AddLeaveHandler("Body_anim." +_trigerName.ToLower(), callback);
					
				}
				_leaveHandlers.Add(name);
				_controller.Handler[_trigerName] = true;
			}
			else
			{
				callback.Invoke();
			}
			
		}

		private void ParametrOnValueChanged(float f)
		{
			_currentValue = f;
		}
		
	}
}
