/// <summary>
/// Serializable completion state of one career level, including its bonus objective.
/// </summary>
[System.Serializable]
public class CareerLevelData
{
    public string level_id;
    public bool isComplete;
    public bool isBonusComplete;
}
