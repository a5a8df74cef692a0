/*
 * Plain data holder for tutorial completion and the best score.
 */
namespace MyBear.Minigames
{
    public class LabyrinthParams
    {
        public bool IsTutorialCompleted;
        public int MaxScore;
    }
}
