/*
 * Memory tutorial states FirstClick, Idle, Completed and Failed, valued 0 to 3.
 */
namespace MyBear.Minigames.Memory
{
	public enum TutorialStates
	{
		FirstClick,
		Idle,
		Completed,
		Failed
	}
}
