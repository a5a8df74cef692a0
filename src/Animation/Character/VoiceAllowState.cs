/*
 * Enables voice listening only while the character is in one of the listed animator states.
 * Entering a listed state records its name and turns listening on; leaving it turns listening off,
 * unless a different listed state was entered in between.
 */
using System.Collections.Generic;
using DRARITEC.Puzzle.UserInput.Eng;
using MyBear.Audio;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace Animation.Character
{
	public class VoiceAllowState : SceneObject
	{
		[Dependency]
		public SimpleVoiceListener SimpleVoiceListener { get; set; }
		
		[SerializeField]
		private List<string> _states;
		
		private CharacterAnimationController _controller;

		private string _currentStateEnterName;

		private void Start()
		{
			_controller = GetComponent<CharacterAnimationController>();
			foreach (var state in _states)
			{
				// Copied into a local so that each closure captures its own state name.
				string tempState = state;
				_controller.Handler.AddEnterHandler(tempState,
					() =>
					{
						_currentStateEnterName = tempState;
						SimpleVoiceListener.VoiceListeningEnableFromAnim = true;
					});

				_controller.Handler.AddLeaveHandler(tempState, () =>
				{
					// A late leave of state A after state B was entered does nothing, so listening
					// stays on for B.
					if (_currentStateEnterName != tempState)
					{
						return;
					}
					SimpleVoiceListener.VoiceListeningEnableFromAnim = false;
				});
			}
		}
	}
}
