/*
 * Preloads a pool through a returned enumerator rather than in one call.
 */
using System.Collections;

namespace DRARITEC.Unity.ObjectPool
{
	public interface IAsyncPoolPreloader
	{
		IEnumerator Preload();
	}
}
