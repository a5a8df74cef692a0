/*
 * Names of statistics events covering soft and hard currency, tutorial, level, IAP, album blocks
 * and resources.
 */
namespace MyBear.Stat
{
	public enum GameEvents
	{
		Soft_Spend,
		Hard_Spend,
		Tutorial_Skip,
		Tutorial_End,
		Level,
		Soft_Plus,
		Hard_Plus,
		Hard_to_Soft,
		IAP,
		IAP_First,
		IAP_Level,
		ALBUM_End_Block,
		ALBUM_End_Block_Level,
		Resource_Minus,
		Resource_Plus
	}
}
