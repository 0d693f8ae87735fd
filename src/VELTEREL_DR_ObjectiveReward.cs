/// <summary>
/// count units of the virtual item virtualItemID.
/// </summary>
public class VELTEREL_DR_ObjectiveReward
{
	public string virtualItemID;
	public int count;
}
