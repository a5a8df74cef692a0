/*
 * Pairs an animation state path with a curve, serialized by Unity, from which AnimatorStateHandler
 * builds speed-driven states.
 */
using System;
using UnityEngine;

namespace DRARITEC.Unity.AnimationUtils
{
	[Serializable]
	public class SpeedCurveParameters
	{
		public SpeedCurveParameters()
		{
		}

		public SpeedCurveParameters(string animationName, AnimationCurve curve)
		{
			AnimationName = animationName;
			Curve = curve;
		}

		[SerializeField]
		public string AnimationName;

		[SerializeField]
		public AnimationCurve Curve;
	}
}
