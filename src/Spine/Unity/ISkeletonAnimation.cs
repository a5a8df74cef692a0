/*
 * Contract for a skeleton animation component exposing its Skeleton, a LateUpdate step and three
 * bone update events.
 */
using UnityEngine;
using Spine;

namespace Spine.Unity {
	/// <summary>Interface for the SkeletonAnimation component.</summary>
	public interface ISkeletonAnimation {
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		void LateUpdate ();

		Skeleton Skeleton { get; }
	}
}
