/*
 * Seven game actions, from BearSwipe at 0 to UpgradeFinish at 6.
 */
namespace MyBear.Enums
{
	public enum ActionEnum
	{
		BearSwipe,
		ChestUnpack,
		MinigameEnd,
		AlbumPageFinished,
		StickersUnpack,
		BearSwipeTutor,
		UpgradeFinish
	}
}
