/*
 * Contract for an animation event with substate and animation names, play and stop times, and
 * Enter, Play, Stop and Leave steps.
 */
using UnityEngine;

namespace DRARITEC.Animation
{
	public interface IAnimationEvent
	{
		string SubStateName { get; set; }
		string AnimationName { get; set; }
		float TimeToPlay { get; set; }
		float TimeToStop { get; set; }

		void Enter();

		void Play();

		void Stop();

		void Leave();
	}
}
