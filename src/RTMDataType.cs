/// <summary>
/// Sent as its number before the '|' of every RTM message, so both peers must share this order.
/// </summary>
public enum RTMDataType
{
	PlayerData,
	TransformData,
	HostDeciderData,
	LevelMapData,
	PlayerReadyToStart,
	PlayerReadyToLoadLevel,
	PlayerRaceTime,
	PlayerStartSuccessful,
	RematchRequest,
	PlayerDataUpdate
}
