/*
 * Synchronous counterpart of IAsyncPoolPreloader, with a void Preload method.
 */
namespace DRARITEC.Unity.ObjectPool
{
	public interface IPoolPreloader
	{
		void Preload();
	}
}
