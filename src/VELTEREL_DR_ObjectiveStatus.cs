/// <summary>
/// Lifecycle of an objective target: Active, then Completed, then Claimed.
/// </summary>
public enum VELTEREL_DR_ObjectiveStatus
{
	Active,
	Completed,
	Claimed
}
