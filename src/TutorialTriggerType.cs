/// <summary>
/// Each type shows the pooled tutorial panel of the same name.
/// </summary>
public enum TutorialTriggerType
{
	Accelerate,
	WindZone,
	BirdDodge
}
