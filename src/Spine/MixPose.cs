/*
 * Mix poses Setup, Current and CurrentLayered, valued 0 to 2.
 */
namespace Spine {
	public enum MixPose {
		Setup, Current, CurrentLayered
	}
}
