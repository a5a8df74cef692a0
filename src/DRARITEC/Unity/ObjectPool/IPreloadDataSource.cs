/*
 * Provides a sequence of PoolPreloadData entries, the type taken by IPoolManager preloading.
 */
using System.Collections.Generic;

namespace DRARITEC.Unity.ObjectPool
{
	public interface IPreloadDataSource
	{
		IEnumerable<PoolPreloadData> PoolPreloadData { get; }
	}
}
