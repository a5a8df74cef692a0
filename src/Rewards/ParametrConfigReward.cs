/*
 * Serializable reward entry: a type name RewardFactory resolves and its amount.
 */
using System;
using UnityEngine;

namespace Rewards
{
	[Serializable]
	public class ParametrConfigReward
	{
		public string Type;
		public float Value;
	}
}
