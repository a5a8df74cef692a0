/*
 * Instantiates prefabs picked by the string Id on their SerializableObject component and parents
 * them under a given root, and looks up skin materials and sticker sprites by name from
 * inspector-filled lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Spawner
{
	public class ObjectSpawner : SceneObject
	{
		[SerializeField] private List<GameObject> _upgradbleObjects;
		[SerializeField] private List<GameObject> _upgradbleСustomizationObjects;
		[SerializeField] private GameObject[] _customisationObjects;
		[SerializeField] private List<Material> _skinMaterials;
		[SerializeField] private List<Sprite> _stickers;

		public GameObject SpawnItem(string id, Transform root)
		{
			// First throws when no upgradable or customization prefab has this Id, and every
			// prefab checked needs a SerializableObject or the lookup fails on it.
			var go = Instantiate( _upgradbleObjects
									.Concat(_upgradbleСustomizationObjects)
									.First( o => o.GetComponent<SerializableObject>().Id == id ) );
			// Passing false keeps the prefab's local position, rotation and scale relative to
			// root.
			go.transform.SetParent(root, false);
			return go;
		}

		public Material GetSkinMaterial( string id )
		{
			// Matches by substring, so the first material whose name contains id wins; null if
			// none.
			return _skinMaterials.FirstOrDefault( x => x.name.Contains( id ) );
		}

		public GameObject SpawnCustomizationItem(string id, Transform root)
		{
			var customItemGo = _customisationObjects.FirstOrDefault(prefab =>
				prefab.GetComponent<SerializableObject>().Id == id);
			if (customItemGo == null) return null;

			var go = Instantiate(customItemGo);
			go.transform.SetParent(root, false);
			return go;
		}
		
		public GameObject SpawnChest(GameObject chestGo, GameObject root = null)
		{
			GameObject go;
			if (root == null)
			{
				go = Instantiate(chestGo);
			}
			else
			{
				go = Instantiate(chestGo);
				go.transform.SetParent(root.transform, false);
			}

			return go;
		}

		public Sprite GetStickerSprite( string id )
		{
			return _stickers.FirstOrDefault( s => s.name == id );
		}
	}
}
