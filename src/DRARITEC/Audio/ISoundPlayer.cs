/*
 * Plays a given Sound through a single PlaySound method.
 */
namespace DRARITEC.Audio
{
	public interface ISoundPlayer
	{
		void PlaySound(Sound sound);
	}
}
