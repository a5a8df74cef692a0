using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// The shared object pool. Pop reuses a pushed instance of the original (making a new one when none is
	/// left) and places it under the parent; Push deactivates an instance and keeps it for the next Pop,
	/// under a heap object that outlives scene loads.
	/// </summary>
	public static class PoolManagerSingleton
	{
		private static readonly Dictionary<GameObject, Stack<GameObject>> Stacks = new Dictionary<GameObject, Stack<GameObject>>();
		private static GameObject _heap;

		public static PoolObject Pop(GameObject original, Vector3 localPosition, Transform parent = null, bool activate = true)
		{
			GameObject instance = null;
			Stack<GameObject> stack;
			if (Stacks.TryGetValue(original, out stack))
			{
				while (instance == null && stack.Count > 0)
				{
					instance = stack.Pop();
				}
			}

			if (instance == null)
			{
				instance = Object.Instantiate(original);
			}

			instance.transform.SetParent(parent, false);
			instance.transform.localPosition = localPosition;
			instance.SetActive(activate);
			return new PoolObject(original, instance);
		}

		public static void Push(PoolObject poolObject, bool moveToHeap = true)
		{
			var instance = poolObject.Instance;
			if (instance == null)
			{
				return;
			}

			instance.SetActive(false);
			if (moveToHeap)
			{
				instance.transform.SetParent(Heap.transform, false);
			}

			Stack<GameObject> stack;
			if (!Stacks.TryGetValue(poolObject.Original, out stack))
			{
				Stacks[poolObject.Original] = stack = new Stack<GameObject>();
			}
			stack.Push(instance);
		}

		private static GameObject Heap
		{
			get
			{
				if (_heap == null)
				{
					_heap = new GameObject("PoolHeap");
					Object.DontDestroyOnLoad(_heap);
				}
				return _heap;
			}
		}
	}
}
