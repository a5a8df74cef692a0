/*
 * Two mix directions: In at 0 and Out at 1.
 */
namespace Spine {
	public enum MixDirection {
		In, Out
	}
}
