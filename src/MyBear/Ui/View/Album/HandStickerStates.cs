/*
 * Hand sticker states Idle, InDrag, Dropped and Returning, valued 0 to 3.
 */
namespace MyBear.UI.View.Album
{
	public enum HandStickerStates
	{
		Idle,
		InDrag,
		Dropped,
		Returning
	}
}
