namespace Spine.Unity {

	/// <summary>
	/// Interface for UnityEngine.MonoBehaviour SkeletonRenderer components displaying a skeleton.
	/// </summary>
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
