/*
	Stores paint data for a drone
	Unity friendly
*/
public class DronePaintData
{
	public string _paintColorHex;

	public DronePaintData() { }

	public DronePaintData(string paintColorHex)
	{
		_paintColorHex = paintColorHex;
	}

	/// <summary>
	/// Copy constructor used when the whole customization data is duplicated.
	/// </summary>
	public DronePaintData(DronePaintData dpd) 
	{
		_paintColorHex = dpd._paintColorHex;
	}
}
