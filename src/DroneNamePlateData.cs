/*
	The nameplate data for a drone
*/
public class DroneNamePlateData
{
	public string _nameText;
	public bool isFreeFromLevelReq;

	public DroneNamePlateData() { }

	/// <summary>
	/// Creates nameplate data from a name string and a flag that frees it from the level
	/// requirement.
	/// </summary>
	public DroneNamePlateData(string nameText, bool isFreeFromLR)
	{
		_nameText = nameText;
		isFreeFromLevelReq = isFreeFromLR;
	}

	/// <summary>
	/// Copies both fields from an existing nameplate.
	/// </summary>
	public DroneNamePlateData(DroneNamePlateData dnd)
	{
		_nameText = dnd._nameText;
		isFreeFromLevelReq = dnd.isFreeFromLevelReq;
	}
}
