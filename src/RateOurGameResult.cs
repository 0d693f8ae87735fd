/// <summary>
/// One of three answers to a rate-our-game request: later, yes or no.
/// </summary>
public enum RateOurGameResult
{
	Later,
	Yes,
	No
}
