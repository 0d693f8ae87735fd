/*
 * Collects public methods, each taking no argument or a single int, so UI elements can trigger
 * them. Each method forwards to shared managers: ObjectPool, GameManager, ResourceManager,
 * ProgressionManager, BatteryManager, statistics, multiplayer or Google Play services. The only
 * logic beyond forwarding is the Google Play connection check.
 */
using UnityEngine.UI;
using UnityEngine;

public class GenericHelperMethods : MonoBehaviour
{
	private GameObject loadingDisplay;

	/// <summary>
	/// Hands this component's own GameObject back to the pool, so it works for any pooled object
	/// that carries it.
	/// </summary>
	public void ReturnObjectToPool()
	{
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(this.gameObject);
	}

	public void LoadMainMenu()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.ShowMainMenu();
	}

	public void HideMainMenu()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.HideMainMenu(null);
	}

	public void ReturnToHome()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.EndGameSessionAndReturnToHome();
	}

	public void OpenStore()
	{
		// Takes the store UI from the pool under the UI tag using its key.
		VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_Store");
	}

	public void OpenStarterPack()
	{
		// Opens the starter pack menu, passing an empty string as its argument.
		VELTEREL_DR_Singleton<GameManager>.Instance.OpenStarterPackMenu(string.Empty);
	}

	public void CloseStarterPack()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.CloseStarterPackMenu();
	}

	public void OpenObjectivesMenu()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.OpenObjectivesMenu();
	}

	public void GiveCash(int cash)
	{
		VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash(cash);
	}

	public void GiveGold(int gold)
	{
		VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveGold(gold);
	}

	public void GiveXP(int xp)
	{
		VELTEREL_DR_Singleton<ProgressionManager>.Instance.GiveXP(xp);
	}

	public void TakeXP(int xp)
	{
		VELTEREL_DR_Singleton<ProgressionManager>.Instance.TakeXP(xp);
	}

	public void GiveBatteryCharge(int chargeCount)
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.GiveBatteryCharges(chargeCount);
	}

	public void ConsumeBatteryCharges(int count)
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeBatteryCharges(count);
	}

	public void OpenBatteryDetailsMenu()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.OpenBatteryDetails();
	}

	public void CloseBatteryDetails()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.CloseBatteryDetailsMenu();
	}

	public void GetFullTimeForBatteryCharge()
	{
		VELTEREL_DR_Singleton<BatteryManager>.Instance.GetTimeForFullCharge();
	}

	public void RTM_FindMatch()
	{
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.FindMatch();
	}

	public void RTM_InviteFriends()
	{
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.InviteFriends();
	}

	public void TempIncreaseRTMWins()
	{
		// Increments the named statistic by one; the key string must match a statistic that
		// GameStatistics tracks.
		VELTEREL_DR_Singleton<GameStatistics>.Instance.LogIncreasingStat("STAT_RTM_WINS", 1);
	}

	public void TempIncreaseRTMLosses()
	{
		VELTEREL_DR_Singleton<GameStatistics>.Instance.LogIncreasingStat("STAT_RTM_LOSSES", 1);
	}

	public void ResetRTMData()
	{
		VELTEREL_DR_Singleton<GameDataManager>.Instance.ResetRTMProfileData();
	}

	/// <summary>
	/// Shows the achievements screen when the Google Play connection is up. Otherwise it only
	/// starts sign-in, and the screen is not shown in that call.
	/// </summary>
	public void OpenAchievementUI()
	{
		if (SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}
		else
		{
			VELTEREL_DR_Singleton<VELTEREL_GPlayServicesManager>.Instance.SignIn();
		}
	}

	/// <summary>
	/// Follows the same rule as the achievements method: the leaderboards open only when already
	/// connected, and otherwise sign-in starts.
	/// </summary>
	public void OpenLeaderBoardsUI()
	{
		if (SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.IsConnected)
		{
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowLeaderBoardsUI();
		}
		else
		{
			VELTEREL_DR_Singleton<VELTEREL_GPlayServicesManager>.Instance.SignIn();
		}
	}

	public void ResetAchievements()
	{
		// Resets achievements on Google Play first, then resets the locally kept copy.
		SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
		VELTEREL_DR_Singleton<VELTEREL_AchievementsManager>.Instance.ResetAllAchievementsLocal();
	}


	/// <summary>
	/// Application.OpenURL hands the address to the platform, which opens it outside the game.
	/// </summary>
	public void OpenFBPage()
	{
		Application.OpenURL("https://www.facebook.com/ExampleStudio");
	}

	public void OpenTwitterPage()
	{
		Application.OpenURL("https://twitter.com/ExampleStudio");
	}

	public void OpenGooglePlusPage()
	{
		Application.OpenURL("https://plus.google.com/u/0/000000000000000000000");
	}
}
