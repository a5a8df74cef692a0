using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class PurityFaceReward : ParametreReward
	{
		public override void ApplyRewar(float reward)
		{
			GameStateProvider.PurityFace.Subject.OnNext(reward);
		}
	}
}
