/// <summary>
/// Start switches to the trigger's weather; End restores the weather before it.
/// </summary>
public enum WeatherTriggerType
{
	Start,
	End
}
