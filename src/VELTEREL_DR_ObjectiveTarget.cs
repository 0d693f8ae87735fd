/// <summary>
/// One step of an objective: progress curr of target (target must be above 0) and its reward.
/// </summary>
public class VELTEREL_DR_ObjectiveTarget
{
	public string displayStr;
	public int curr;
	public int target;
	public VELTEREL_DR_ObjectiveStatus status;
	public VELTEREL_DR_ObjectiveReward reward;
}
