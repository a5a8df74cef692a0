/*
 * Map states None, Options and Info, valued 0 to 2.
 */
namespace MyBear.Map
{
	public enum MapState
	{
		None,
		Options,
		Info
	}
}
