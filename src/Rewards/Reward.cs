/*
 * Serializable list of parameter entries that RewardFactory applies in order.
 */
using System;
using System.Collections.Generic;

namespace Rewards
{
	[Serializable]
	public class Reward
	{
		public List<ParametrConfigReward> ParametreRewards = new List<ParametrConfigReward>();
	}
}
