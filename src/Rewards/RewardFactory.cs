/*
 * Applies each entry of a Reward by resolving its Type string to a type and calling the one reward
 * instance mapped to it.
 */
using System;
using System.Collections.Generic;
using MyBear.Character;
using UnityEngine;

namespace Rewards
{
	public class RewardFactory
	{
		private readonly Dictionary<Type, ParametreReward> _rewards = new Dictionary<Type, ParametreReward>()
		{
			{typeof(Happiness ), new HappinesReward()},
			{typeof(Hunger), new HungerReward()},
			{typeof(Purity), new PurityReward()},
			{typeof(PurityFace), new PurityFaceReward()},
			{typeof(Experience), new ExperienceReward()},
			{typeof(Fatigue), new FatigueReward()},
			{typeof(Age), new AgeReward()},
		};

		public void ApplyReward(Reward reward)
		{
			if (reward == null)
			{
				Debug.LogError("[RewardFactory]: не заполнен параметр для еды ");
				return;
			}

			foreach (var paramReward in reward.ParametreRewards)
			{
				// Type.GetType returns null for a name it cannot resolve, and a null or unmapped
				// type makes the dictionary lookup throw.
				var type = Type.GetType(paramReward.Type);
				_rewards[type].ApplyReward(paramReward.Value);
			}
		}
	}
}
