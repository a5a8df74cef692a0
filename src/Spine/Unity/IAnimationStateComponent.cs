/*
 * Component contract exposing a Spine AnimationState through one getter.
 */
namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
