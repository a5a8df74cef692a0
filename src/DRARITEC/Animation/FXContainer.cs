/*
 * Holds named FX entries, each pointing to a PrefabFX, and plays them on request. Play takes an
 * instance of the entry's prefab from the pool and passes the first mount point's transform to the
 * pool. It gives the non-null mount points to the instance's IMountableFX and records the instance
 * under the entry name. The same name can have only one running instance: playing it again stops
 * the previous one first. Stop, and OnDestroy for every entry, return the instances through
 * PlayingFX.
 */
namespace DRARITEC.Animation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Unity;
    using Unity.ObjectPool;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    public class FXContainer : MonoBehaviour
    {
        /// <summary>
        /// A new container starts with one entry named "New Entry".
        /// </summary>
        [SerializeField] private List<FXContainerEntry> _containerEntries = new List<FXContainerEntry>() { new FXContainerEntry() { EntryName = "New Entry" } };

        public IEnumerable<FXContainerEntry> ContainerEntries
        {
            get { return _containerEntries; }
        }

        /// <summary>
        /// Key is the entry name, holding the one instance currently running for it.
        /// </summary>
        private IDictionary<string, PlayingFX> _playingFxs = new Dictionary<string, PlayingFX>();

        public void OnDestroy()
        {
            foreach (var playingFx in _playingFxs)
            {
                playingFx.Value.Stop();
            }

            _playingFxs.Clear();
        }

        public void AddNewEntry()
        {
            _containerEntries.Add(new FXContainerEntry());
        }

        public void RemoveEntry(FXContainerEntry entry)
        {
            if (_containerEntries.Contains(entry))
            {
                _containerEntries.Remove(entry);
            }
        }

        public void Play(string entryName, IEnumerable<GameObject> mountPoints)
        {
            Debug.LogWarning("Play " + entryName);

            // Entries are matched by name, and the first match wins. Later entries with the same
            // name are never played.
            var entry = _containerEntries.FirstOrDefault(ci => ci.EntryName == entryName);
            if (entry == null)
            {
                Debug.LogError(string.Format("Either couldn't find FXEntry for \"{0}\" or something is missing inside it.", entryName));
                return;
            }

            if (entry.PrefabFX == null)
            {
                Debug.LogError("Missing prefab on " + entry.EntryName);
                return;
            }

            if (mountPoints.Count() == 0)
            {
                Debug.LogError("Missing mount point on " + entry.EntryName);
                return;
            }

            PlayingFX playingFx;

            // Ends and forgets the earlier instance before a new one is taken, so Add below cannot
            // meet a duplicate key.
            if (_playingFxs.TryGetValue(entryName, out playingFx))
            {
                playingFx.Stop();
                _playingFxs.Remove(entryName);
            }

            // Passes the first mount point's transform, or null when that element is null.
            var poolObject = PoolManagerSingleton.Pop(entry.PrefabFX.gameObject, Vector3.zero, mountPoints.First() != null ? mountPoints.First().transform : null, true);
            var fx = poolObject.Instance.GetComponent(typeof(IMountableFX)) as IMountableFX;
            if (fx != null)
            {
                var i = 0;
                // i counts only the non-null mount points, so a null shifts later ones down. For
                // example, [A, null, C] sets A at 0 and C at 1. If the FX expects 3, the shortage
                // error below is logged.
                foreach (var mountPoint in mountPoints)
                {
                    if (mountPoint != null)
                    {
                        fx.SetMountPoint(i++, mountPoint.transform);
                    }
                    else
                    {
                        Debug.LogError("Null mount point for '" + entry.EntryName + "'");
                    }
                }

                if (i < fx.MountPointsCount)
                {
                    Debug.LogError("Not enougth mount points for '" + entry.EntryName + "'");
                }
            }

            playingFx = new PlayingFX(poolObject);
            // PlayingFX.Play returns its own instance so it can be stored in one step.
            _playingFxs.Add(entryName, playingFx.Play());
        }

        public void Stop(string entryName)
        {
            Debug.LogWarning("Stop " + entryName);

            PlayingFX playingFx;

            if (_playingFxs.TryGetValue(entryName, out playingFx))
            {
                playingFx.Stop();
                _playingFxs.Remove(entryName);
            }
        }

        /// <summary>
        /// Reads the count from the first IMountableFX on the entry's prefab. Returns 1 when the
        /// entry, its prefab or that component is missing, the same default CompositeFXEvent uses.
        /// </summary>
        public int GetMountPointsCount(string entryName)
        {
            var entry = _containerEntries.FirstOrDefault(ci => ci.EntryName == entryName);
            if (entry != null)
            {
                var fx = GetMountableFX(entry);
                if (fx != null)
                {
                    return fx.MountPointsCount;
                }
            }

            return 1;
        }

        private static IMountableFX GetMountableFX(FXContainerEntry entry)
        {
            if (entry.PrefabFX == null)
            {
                return null;
            }

            var mountables = entry.PrefabFX.gameObject.GetComponents(typeof(IMountableFX));

            if (mountables != null && mountables.Length > 0)
            {
                return mountables[0] as IMountableFX;
            }

            return null;
        }
    }

    [Serializable]
    public class FXContainerEntry
    {
        [SerializeField]
        public PrefabFX PrefabFX;
        [SerializeField]
        public string EntryName;
    }

    /// <summary>
    /// Tracks one pooled FX instance. Play caches the instance's PrefabFX and starts it. Stop acts
    /// only when Play cached one: it stops the effect, deactivates the object and pushes it back to
    /// the pool.
    /// </summary>
    class PlayingFX
    {
        private readonly PoolObject _poolObject;
        private PrefabFX _prefabFx;

        public PlayingFX(PoolObject poolObject)
        {
            _poolObject = poolObject;
        }

        public PlayingFX Play()
        {
            if (_poolObject.Instance != null)
            {
                _prefabFx = _poolObject.Instance.GetComponent<PrefabFX>();
                _prefabFx.Play(null);
            }

            return this;
        }

        public void Stop()
        {
            if (_prefabFx != null)
            {
                _prefabFx.Stop(true);
                _poolObject.Instance.SetActive(false);
                PoolManagerSingleton.Push(_poolObject, true);
            }
        }

    }
}
