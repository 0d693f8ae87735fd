/// <summary>
/// Which currency a MysteryBoxReward's amount is paid in: cash or gold.
/// </summary>
public enum MysteryBoxRewardType
{
	Cash,
	Gold
}
