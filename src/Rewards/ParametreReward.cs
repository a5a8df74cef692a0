/*
 * Base for rewards applying a float amount to one parameter; GameStateProvider arrives by
 * injection.
 */
using MyBear.Game;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;

namespace Rewards
{
	public abstract class ParametreReward : DependencyObject
	{
		[Dependency]
		public GameStateProvider GameStateProvider { get; set; }

		public abstract void ApplyReward(float reward);
	}
}
