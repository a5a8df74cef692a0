/*
 * Applies a reward by passing its amount to the injected AgeController's UsePotion.
 */
using Animation.Character;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public class AgeReward : ParametreReward
	{
		[Dependency]
		public AgeController AgeController { get; set; }

		public override void ApplyReward(float reward)
		{
			AgeController.UsePotion(reward);
		}
	}
}
