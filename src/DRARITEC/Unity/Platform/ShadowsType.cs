/*
 * Two shadow modes, MultiBlob and Rendered, valued 0 and 1.
 */
namespace DRARITEC.Unity.Platform
{
	public enum ShadowsType
	{
		MultiBlob,
		Rendered
	}
}
