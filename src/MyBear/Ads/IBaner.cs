/*
 * Banner ad contract that adds ShowBanner to the IAds events.
 */
namespace MyBear.Ads
{
	public interface IBaner : IAds
	{
		void ShowBanner();
	}
}
