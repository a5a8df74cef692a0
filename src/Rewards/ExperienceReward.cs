using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class ExperienceReward : ParametreReward
	{
		public override void ApplyRewar(float reward)
		{
			GameStateProvider.Experience.Subject.OnNext(reward);
		}
	}
}
