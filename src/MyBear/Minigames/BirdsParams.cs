/*
 * Holds the best score and the tutorial-completed flag that BirdsController reads and updates.
 */
namespace MyBear.Minigames
{
    public class BirdsParams
    {
        public int MaxScore;
        public bool IsTutorialCompleted;
    }
}
