using UnityEngine;
using System;

/// <summary>
/// Google Play sign-in for the menus; connectionStatusChanged follows GooglePlayConnection.
/// </summary>
public class VELTEREL_GPlayServicesManager : VELTEREL_DR_Singleton<VELTEREL_GPlayServicesManager>
{
	public static event Action connectionStatusChanged;

	void OnEnable()
	{
		GooglePlayConnection.ActionConnectionStateChanged += GooglePlayConnection_ActionConnectionStateChanged;
	}

	void OnDisable()
	{
		GooglePlayConnection.ActionConnectionStateChanged -= GooglePlayConnection_ActionConnectionStateChanged;
	}

	void Start()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	void GooglePlayConnection_ActionConnectionStateChanged(GPConnectionState state)
	{
		if (connectionStatusChanged != null)
		{
			connectionStatusChanged();
		}
	}

	// Asked for by a feature that needs the player signed in.
	public void SignIn()
	{
		if (!GooglePlayConnection.Instance.IsConnected)
		{
			GooglePlayConnection.Instance.Connect();
		}
	}

	// The profile's sign-in button.
	public void SignInAttempt()
	{
		SignIn();
	}

	public void SignOut()
	{
		GooglePlayConnection.Instance.Disconnect();
	}
}
