/// <summary>
/// A manager the splash screen starts at boot; Init calls callBack when the manager is ready.
/// </summary>
public interface IInitCallBack
{
	void Init(System.Action callBack);
}
