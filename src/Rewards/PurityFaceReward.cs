/*
 * Pushes the reward amount into the game state's PurityFace subject.
 */
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class PurityFaceReward : ParametreReward
	{
		public override void ApplyReward(float reward)
		{
			GameStateProvider.PurityFace.Subject.OnNext(reward);
		}
	}
}
