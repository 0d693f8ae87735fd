using UnityEngine;

/// <summary>
/// One line on a result screen: label, amount text, icon sprite name and colour.
/// </summary>
public class ResultRewardComponent
{
	/// <summary>
	/// NORMAL uses UI_RewardElement, TOTAL uses UI_RewardElementTotal.
	/// </summary>
	public enum DisplayType
	{
		NORMAL,
		TOTAL
	}

	public DisplayType _displayType;
	public string _rewardForName;
	public string _rewardInfo;
	public string _rewardTypeIconID;
	public Color _col = Color.white;
}
