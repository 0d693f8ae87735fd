using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Shared UI services: info and confirm pop-ups, short notifications and a blocking loading
/// panel, each a pooled UI prefab. Notifications are queued and shown one at a time.
/// </summary>
public class UISystem : VELTEREL_DR_Singleton<UISystem>
{
	public enum NotificationLocation
	{
		Top
	}

	private const string infoPopUpName = "UI_InfoMenu";
	private const string confirmPopUpName = "UI_ConfirmMenu";
	private const string notificationName = "UI_InfoNotification";
	private const string loadingName = "UI_GenericLoading";

	private GameObject _loading;
	private GameObject _notification;
	private Queue<NotificationQueueItem> notificationQueue = new Queue<NotificationQueueItem>();

	void Start()
	{
		UISplashScreen.UnRegisterSingleton(gameObject);
	}

	// The next notification shows once the current one has closed itself (back in the pool).
	void Update()
	{
		if (notificationQueue.Count > 0 && (_notification == null || !_notification.activeSelf))
		{
			notificationQueue.Dequeue().action();
		}
	}

	UIPopUpHelper GetPopUp(string poolName)
	{
		return VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, poolName).GetComponent<UIPopUpHelper>();
	}

	public void OpenInfoPopUp(string msg, string iconID)
	{
		GetPopUp(infoPopUpName).Initialize(msg, iconID);
	}

	public void OpenInfoPopUp(string msg, Action<bool> callback)
	{
		GetPopUp(infoPopUpName).Initialize(msg, callback);
	}

	public void OpenInfoPopUp(string msg, string iconID, Action<bool> callback)
	{
		UIPopUpHelper popUp = GetPopUp(infoPopUpName);
		popUp.Initialize(msg, iconID);
		popUp.Initialize(msg, callback);
	}

	public void OpenConfirmPopUp(string msg, string heading, Action<bool> callback)
	{
		GetPopUp(confirmPopUpName).Initialize(msg, heading, callback);
	}

	// Only the top location exists, so loc changes nothing.
	public void ShowGenericUINotification(string msg, NotificationLocation loc)
	{
		QueueNotification(msg, n => n.Initialize(msg));
	}

	public void ShowGenericUINotification(string msg, string iconID, NotificationLocation loc)
	{
		QueueNotification(msg, n => n.Initialize(msg, iconID));
	}

	void QueueNotification(string msg, Action<UIInfoNotification> initialize)
	{
		notificationQueue.Enqueue(new NotificationQueueItem { ID = msg, action = () => {
			_notification = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, notificationName);
			initialize(_notification.GetComponent<UIInfoNotification>());
		}});
	}

	public void ShowGenericLoading()
	{
		if (_loading == null || !_loading.activeInHierarchy)
		{
			_loading = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, loadingName);
		}
	}

	public void CloseGenericLoading()
	{
		if (_loading != null)
		{
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(_loading);
			_loading = null;
		}
	}
}
