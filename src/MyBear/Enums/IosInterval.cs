namespace MyBear.Enums
{
	/// <summary>
	/// How often an iOS local notification repeats.
	/// </summary>
	public enum IosInterval
	{
	}
}
