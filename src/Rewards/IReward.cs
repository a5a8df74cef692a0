/*
 * Reports its Reward type through GetRewardType.
 */
namespace Rewards
{
	public interface IReward
	{
		Reward GetRewardType();
	}
}
