namespace Spine {
	/// <summary>How path constraints adjust constraint bones to the path.</summary>
	public enum SpacingMode {
		Length, Fixed, Percent
	}
}
