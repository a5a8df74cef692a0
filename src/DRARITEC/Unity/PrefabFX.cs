using System;
using UnityEngine;

namespace DRARITEC.Unity
{
	/// <summary>
	/// Root of an effect prefab: plays and stops the particle systems under it. A played effect runs for
	/// the longest duration among them, then stops and calls the callback given to Play.
	/// </summary>
	public class PrefabFX : MonoBehaviour, IControlableFX
	{
		private Action _onFinished;
		private float _timeLeft;

		public bool IsPlaying { get; private set; }

		public void Play()
		{
			Play(null);
		}

		public void Play(Action onFinished)
		{
			_onFinished = onFinished;
			_timeLeft = 0;
			foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
			{
				_timeLeft = Mathf.Max(_timeLeft, particles.main.duration);
				particles.Play(false);
			}
			IsPlaying = true;
		}

		public void Stop(bool clear = false)
		{
			foreach (var particles in GetComponentsInChildren<ParticleSystem>(true))
			{
				particles.Stop(false);
			}
			IsPlaying = false;
			_onFinished = null;
		}

		private void Update()
		{
			if (!IsPlaying)
			{
				return;
			}
			_timeLeft -= Time.deltaTime;
			if (_timeLeft <= 0)
			{
				var onFinished = _onFinished;
				Stop();
				if (onFinished != null)
				{
					onFinished();
				}
			}
		}
	}
}
