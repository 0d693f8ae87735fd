/// <summary>
/// Short name for the RTM message ids; the receiver reads them as RTMDataType, so the values match.
/// </summary>
public enum RDS
{
	TransformData = RTMDataType.TransformData
}
