/// <summary>
/// Which hand holds the joystick.
/// </summary>
public enum PlayerHandType
{
	RightHanded,
	LeftHanded
}
