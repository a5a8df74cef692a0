/*
 * Seven system message kinds, from None at 0 through PermissionRequest at 6.
 */
namespace MyBear
{
	public enum SysteMessageType
	{
		None,
		BuyError,
		InternetProblem,
		RestoreSucced,
		RestoreFailed,
		Error,
		PermissionRequest
	}
}
