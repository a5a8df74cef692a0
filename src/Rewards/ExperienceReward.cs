/*
 * Pushes the reward amount into the game state's Experience subject.
 */
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class ExperienceReward : ParametreReward
	{
		public override void ApplyReward(float reward)
		{
			GameStateProvider.Experience.Subject.OnNext(reward);
		}
	}
}
