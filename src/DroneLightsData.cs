/*
	Using this class, the following features can be done
	1. Switching between light types - Color type, multiple colors type
	2. Change color 
*/
public class DroneLightsData
{
	public enum LightType
	{
		None,
		Normal,		// The white light effect
		Strobes,	// The color changing light effect
	}

	public enum LightColorType
	{
		Normal,			// Light can be any color
		Preconfigured,	// The color is fixed, cant be changed
		Single = Normal,
	}

	/// <summary>
	/// The fields are public so serializers can read and write them; the copy constructor copies
	/// each one.
	/// </summary>
	public LightType _lightType;
	public string _lightColorHex;
	public bool _isFreeFromLevelReq;
	public bool _isBought;
	public LightColorType _lightColType;

	public DroneLightsData() { }

	public DroneLightsData(LightType lightType, LightColorType lightColType, string lightCol, bool isFreeFromLevelReq, bool isBought)
	{
		_lightType = lightType;
		_lightColorHex = lightCol;
		_isFreeFromLevelReq = isFreeFromLevelReq;
		_isBought = isBought;
		_lightColType = lightColType;
	}

	/// <summary>
	/// Field-by-field copy; the hex string is shared, which is harmless since strings are
	/// immutable.
	/// </summary>
	public DroneLightsData(DroneLightsData dld)
	{
		_lightType = dld._lightType;
		_lightColorHex = dld._lightColorHex;
		_isFreeFromLevelReq = dld._isFreeFromLevelReq;
		_isBought = dld._isBought;
		_lightColType = dld._lightColType;
	}
}
