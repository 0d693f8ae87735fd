using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Boot driver of the SplashScreen scene: starts every manager in dependency order, waits until
/// every registered singleton has unregistered, then loads the main menu.
/// </summary>
public class UISplashScreen : MonoBehaviour
{
	// One entry per registration, so several singletons on one GameObject each count once.
	private static List<GameObject> registeredSingletons = new List<GameObject>();

	// Each Init may read what the ones before it loaded: GameManager first (tweens, event hooks);
	// drone and level data before GameDataManager reads the save; the managers built on the save
	// after it; then the loader and ads; the store once VirtualStorage's listeners (ResourceManager,
	// GameDataManager, DronesDataManager) are ready; the pool last, as building copies wakes them.
	private static readonly Func<IInitCallBack>[] initOrder = {
		() => VELTEREL_DR_Singleton<GameManager>.Instance,
		() => VELTEREL_DR_Singleton<SpritesManager>.Instance,
		() => VELTEREL_DR_Singleton<GameDifficultyManager>.Instance,
		() => VELTEREL_DR_Singleton<AudioManager>.Instance,
		() => VELTEREL_DR_Singleton<DronesDataManager>.Instance,
		() => VELTEREL_DR_Singleton<EnvironmentGenerator>.Instance,
		() => VELTEREL_DR_Singleton<GameDataManager>.Instance,
		() => VELTEREL_DR_Singleton<GameStatistics>.Instance,
		() => VELTEREL_DR_Singleton<VELTEREL_AchievementsManager>.Instance,
		() => VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance,
		() => VELTEREL_DR_Singleton<BatteryManager>.Instance,
		() => VELTEREL_DR_Singleton<LevelLoader>.Instance,
		() => VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance,
		() => VELTEREL_DR_Singleton<VELTEREL_LocalNotificationsManager>.Instance,
		() => VELTEREL_DR_Singleton<VELTEREL.Store.Store>.Instance,
		() => VELTEREL_DR_Singleton<ObjectPool>.Instance,
	};

	public static void RegisterSingleton(GameObject obj)
	{
		registeredSingletons.Add(obj);
	}

	public static void UnRegisterSingleton(GameObject obj)
	{
		registeredSingletons.Remove(obj);
	}

	void Start()
	{
		RunInit(0);
		StartCoroutine(WaitForSingletons());
	}

	// Each callBack starts the next Init.
	void RunInit(int index)
	{
		if (index < initOrder.Length)
		{
			initOrder[index]().Init(() => RunInit(index + 1));
		}
	}

	/// <summary>
	/// Polled, because several managers unregister only after their callBack has returned. A
	/// destroyed duplicate never unregisters, so destroyed entries are dropped.
	/// </summary>
	IEnumerator WaitForSingletons()
	{
		do
		{
			yield return null;
			registeredSingletons.RemoveAll(g => g == null);
		} while (registeredSingletons.Count > 0);

		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel(GameLevels.MainMenu);
	}
}
