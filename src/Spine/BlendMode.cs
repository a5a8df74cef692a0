/*
 * Four blend modes, Normal, Additive, Multiply and Screen, valued 0 to 3.
 */
namespace Spine {
	public enum BlendMode {
		Normal, Additive, Multiply, Screen
	}
}
