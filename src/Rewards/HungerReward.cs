/*
 * Pushes the reward amount into the game state's Hunger subject.
 */
using MyBear.GameState;
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class HungerReward : ParametreReward
	{
		public override void ApplyReward(float reward)
		{
			GameStateProvider.Hunger.Subject.OnNext(reward);
		}
	}
}
