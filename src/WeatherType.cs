/// <summary>
/// Sun, Fog and Night keep 0, 1 and 2 (RTM picks one by number).
/// </summary>
public enum WeatherType
{
	Sun,
	Fog,
	Night
}
