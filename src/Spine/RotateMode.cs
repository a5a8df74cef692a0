namespace Spine {
	/// <summary>How path constraints adjust to the path.</summary>
	public enum RotateMode {
		Tangent, Chain, ChainScale
	}
}
