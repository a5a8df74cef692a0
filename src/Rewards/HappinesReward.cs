using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class HappinesReward : ParametreReward
	{
		public override void ApplyRewar(float reward)
		{
			GameStateProvider.Happiness.Subject.OnNext(reward);
		}
	}
}
