/*
 * Owns the spawn spots for face objects and the trigger zone around the face. Its direct children
 * are the spots; Init picks distinct random spots and spawns a random prefab under each, and
 * OnDisable destroys whatever is left so a later Init starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config.MyBearConfig.Bathroom;
using DRARITEC.Generic.Extensions;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.UI.View.Bathroom
{
	public class FaceObjectsPlace : SceneObject
	{
		[SerializeField]
		private List<FaceObject> _faceObjectPrefabs;

		private List<Collider> _zoneColliders = new List<Collider>();

		private List<Transform> _places = new List<Transform>();

		private List<FaceObject> _objects = new List<FaceObject>();

		public int MaxFaceObjects
		{
			get
			{
				// Spawned objects sit under the spot children, not directly under this transform,
				// so this count does not change after spawning.
				return base.transform.childCount;
			}
		}

		public void Init(BathroomConfig config, int spawnCount, Action<FaceObject> onFaceObjectDestroy)
		{
			foreach (Transform place in base.transform)
			{
				_places.Add(place);
			}
			for (int i = 0; i < spawnCount; i++)
			{
				// Each picked spot is removed from the list, so no two objects share a spot.
				int index = UnityEngine.Random.Range(0, _places.Count);
				Transform parent = _places[index];
				_places.Remove(parent);
				FaceObject faceObject = UnityEngine.Object.Instantiate(_faceObjectPrefabs.RandomElement(), parent, false);
				faceObject.Init(config, onFaceObjectDestroy);
				_objects.Add(faceObject);
			}
		}

		public void EnableZone(bool isOn)
		{
			foreach (Collider zoneCollider in _zoneColliders)
			{
				zoneCollider.enabled = isOn;
			}
		}

		public void DestroyFaceObject(FaceObject faceObject)
		{
			_objects.Remove(faceObject);
			UnityEngine.Object.Destroy(faceObject.gameObject);
		}

		private void Start()
		{
			// Zone colliders are gathered only here, so any EnableZone call made earlier finds an
			// empty list.
			_zoneColliders = GetComponents<Collider>().ToList();
			EnableZone(isOn: false);
		}

		private void OnDisable()
		{
			foreach (FaceObject faceObject in _objects)
			{
				if (faceObject != null)
				{
					UnityEngine.Object.Destroy(faceObject.gameObject);
				}
			}
			_places.Clear();
			_objects.Clear();
		}
	}
}
