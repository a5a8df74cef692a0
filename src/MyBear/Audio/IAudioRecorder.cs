/*
 * Contract for a voice recorder that can be toggled and interrupted, with events for listening
 * starting or stopping and talking starting, stopping or being cancelled.
 */
using System;
using UnityEngine;

namespace MyBear.Audio
{
	public interface IAudioRecorder
	{
		void ToggleVoiceRecognition(bool enable);

		bool VoiceRecognitionEnabled { get; }

		event Action StartedListening;

		event Action StoppedListening;

		event Action TalkingCancelled;

		event Action<AudioSource, float> TalkingStarted;

		event Action TalkingStopped;

		void Interrupt();
	}
}
