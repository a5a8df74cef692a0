/*
 * Video ad contract that adds ShowVideo to the IAds events.
 */
namespace MyBear.Ads
{
	public interface IVideo : IAds
	{
		void ShowVideo();
	}
}
