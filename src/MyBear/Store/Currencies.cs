/*
 * Store currencies Hard, Soft and Video, valued 0 to 2.
 */
namespace MyBear.Store
{
	public enum Currencies
	{
		Hard,
		Soft,
		Video
	}
}
