/*
 * Makes customisation meshes spawned for Kesha move with his animation: every transform of an added item that
 * has a namesake among the bones of Kesha's skeleton copies that bone's local pose each frame, after the
 * animator has run. Items destroyed later drop out by themselves.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MyBear.AnimCloning
{
    public class AnimCloner : MonoBehaviour
    {
        [SerializeField] private Transform _skeleton;

        private readonly List<KeyValuePair<Transform, Transform>> _clones = new List<KeyValuePair<Transform, Transform>>();
        private Dictionary<string, Transform> _bones;

        public void AddMesh(GameObject item)
        {
            if (_bones == null)
            {
                _bones = new Dictionary<string, Transform>();
                foreach (var bone in (_skeleton != null ? _skeleton : transform).GetComponentsInChildren<Transform>(true))
                {
                    if (!_bones.ContainsKey(bone.name))
                    {
                        _bones.Add(bone.name, bone);
                    }
                }
            }

            foreach (var target in item.GetComponentsInChildren<Transform>(true))
            {
                Transform bone;
                if (target != item.transform && _bones.TryGetValue(target.name, out bone))
                {
                    _clones.Add(new KeyValuePair<Transform, Transform>(bone, target));
                }
            }
        }

        private void LateUpdate()
        {
            _clones.RemoveAll(c => c.Value == null || c.Key == null);
            foreach (var clone in _clones)
            {
                clone.Value.localPosition = clone.Key.localPosition;
                clone.Value.localRotation = clone.Key.localRotation;
                clone.Value.localScale = clone.Key.localScale;
            }
        }
    }
}
