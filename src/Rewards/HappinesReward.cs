/*
 * Pushes the reward amount into the game state's Happiness subject.
 */
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class HappinesReward : ParametreReward
	{
		public override void ApplyReward(float reward)
		{
			GameStateProvider.Happiness.Subject.OnNext(reward);
		}
	}
}
