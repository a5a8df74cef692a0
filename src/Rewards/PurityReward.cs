/*
 * Pushes the reward amount into the game state's Purity subject.
 */
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class PurityReward : ParametreReward
	{
		public override void ApplyReward(float reward)
		{
			GameStateProvider.Purity.Subject.OnNext(reward);
		}
	}
}
