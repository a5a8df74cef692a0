/*
 * Effect that can play, stop with optional clearing, and report whether it is playing.
 */
namespace DRARITEC.Unity
{
	public interface IControlableFX
	{
		bool IsPlaying { get; }
		void Play();
		void Stop(bool clear = false);
	}
}
