using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class PurityReward : ParametreReward
	{
		public override void ApplyRewar(float reward)
		{
			GameStateProvider.Purity.Subject.OnNext(reward);
		}
	}
}
