/*
 * Persisted memory-game state: tutorial completion and best score.
 */
namespace MyBear.Minigames.Memory
{
	public class MemoryParams
	{
		public bool IsTutorialCompleted;

		public int MaxScore;
	}
}
