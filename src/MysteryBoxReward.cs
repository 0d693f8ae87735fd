/// <summary>
/// What one mystery box gives: an amount of cash or gold.
/// </summary>
public class MysteryBoxReward
{
	public MysteryBoxRewardType rewardType;
	public int amount;
}
