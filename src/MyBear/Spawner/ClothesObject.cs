/*
 * Adds an inspector-assigned Renderer to an Id-tagged spawnable object.
 */
using UnityEngine;

namespace MyBear.Spawner
{
	public class ClothesObject : SerializableObject
	{
		[SerializeField] private Renderer _renderer;

		public Renderer Renderer
		{
			get { return _renderer; }
		}
	}
}
