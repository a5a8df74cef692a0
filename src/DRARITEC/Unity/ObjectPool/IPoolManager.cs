/*
 * Contract for an object pool built around original GameObjects: Pop hands out a PoolObject for an
 * original, optionally placed at a local position, parented and activated; Push takes back a
 * GameObject or PoolObject, with optional moves to a heap or a scrapyard location; Clear empties
 * the pool, optionally destroying heap objects; and preloading fills stacks from PoolPreloadData
 * either in one call or as an enumerator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
	public interface IPoolManager
	{
		PoolObject Pop(GameObject original, Vector3 localPosition, Transform parent = null, bool activate = true);

		PoolObject Pop(GameObject original);

		PoolObject Pop(GameObject original, bool activate);

		void Push(GameObject gameObject, bool moveToHeap = true, bool moveToScrapyardLocation = false);

		void Push(PoolObject poolObject, bool moveToHeap = true, bool moveToScrapyardLocation = false);

		void Clear(bool destroyObjectsInHeap = false);

		bool IsObjectRegistered(GameObject original);

		void PreloadStacks(IEnumerable<PoolPreloadData> preloadData, bool moveToHeap = true, bool addDontDestroyOnLoad = false, bool moveToScrapyardLocation = false);
		IEnumerator PreloadStacksAsync(IEnumerable<PoolPreloadData> preloadData, bool moveToHeap = true, bool addDontDestroyOnLoad = false, bool moveToScrapyardLocation = false);
	}
}
