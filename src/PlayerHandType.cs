/// <summary>
/// Which hand holds the joystick. RightHand and Right are older spellings of RightHanded.
/// </summary>
public enum PlayerHandType
{
	RightHanded,
	LeftHanded,
	RightHand = RightHanded,
	Right = RightHanded
}
