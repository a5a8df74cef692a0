/*
 * Effect with a counted set of mount point Transforms, set and read by index.
 */
using UnityEngine;

namespace DRARITEC.Animation
{
	public interface IMountableFX
	{
		int MountPointsCount
		{
			get;
		}

		void SetMountPoint(int idx, Transform mounts);

		Transform GetMountPoint(int idx);
	}
}
