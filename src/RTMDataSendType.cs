/// <summary>
/// Delivery mode passed to RTM_SendDataToAll; ScoringSystem sends race times RELIABLE.
/// </summary>
public enum RTMDataSendType
{
	RELIABLE,
	UNRELIABLE
}
