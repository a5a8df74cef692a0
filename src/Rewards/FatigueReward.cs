/*
 * Pushes the reward amount into the game state's Fatigue subject.
 */
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class FatigueReward : ParametreReward
	{
		public override void ApplyReward(float reward)
		{
			GameStateProvider.Fatigue.Subject.OnNext(reward);
		}
	}
}
