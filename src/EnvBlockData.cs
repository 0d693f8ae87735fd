/// <summary>
/// Holds one level block's name together with its checkpoint and weather-change trigger data.
/// </summary>
public class EnvBlockData {
	public string _ID;	// Block name
	public CheckpointData _cpData;
	public WeatherChangeTriggerData _weatherChangeData;
}
