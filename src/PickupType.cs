/// <summary>
/// Kind of pickup: ScoringSystem banks cash and gold, and counts stars toward star runs.
/// </summary>
public enum PickupType
{
	Cash,
	Gold,
	Star
}
