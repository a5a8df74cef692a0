/*
 * Four minigames, Memory, Birds, Runner and Labyrinth, valued 0 to 3.
 */
namespace MyBear.Config.Minigames
{
	public enum InternalMinigames
	{
		Memory,
		Birds,
		Runner,
		Labyrinth
	}
}
