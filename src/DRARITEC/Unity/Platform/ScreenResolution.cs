/*
 * Three resolution tiers, SD, HD and SHD, valued 0 to 2.
 */
namespace DRARITEC.Unity.Platform
{
	public enum ScreenResolution
	{
		SD,
		HD,
		SHD
	}
}
