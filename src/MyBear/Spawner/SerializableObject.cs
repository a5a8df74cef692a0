/*
 * Tags a prefab with the string Id that ObjectSpawner matches against.
 */
using UnityEngine;

namespace MyBear.Spawner
{
	public class SerializableObject : MonoBehaviour
	{
		public string Id;
	};
}
