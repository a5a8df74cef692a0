/*
 * Two scenes: GameScene at 0 and Runner at 1.
 */
namespace MyBear.UI.Enums
{
	public enum GameScenes
	{
		GameScene,
		Runner
	}
}
