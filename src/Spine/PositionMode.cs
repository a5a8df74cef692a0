namespace Spine {
	/// <summary>How constraint target positions are calculated.</summary>
	public enum PositionMode {
		Fixed, Percent
	}
}
