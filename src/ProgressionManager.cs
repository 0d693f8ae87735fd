/*
 * Tracks the player's level from the "XP" balance held in VirtualStorage, and pays rewards when
 * that balance crosses level thresholds. Storage init and each "XP" balance update run
 * UpdateDetails. UpdateDetails turns XP into a level by binary search over cumulative thresholds
 * built from GetXPForLevel. For each level gained, it opens a pooled level-up menu, grants cash
 * and gold, and raises onLevelUp. currLevel decides which levels count as new, so code that sets
 * it without going through UpdateDetails skips those levels' rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using RalraTo;
using UnityEngine.SceneManagement;
using static Tags;
public class ProgressionManager:VELTEREL_DR_Singleton<ProgressionManager>
{

	public delegate void UpdateXPPoints();
	public static event UpdateXPPoints updateXPPoints;
	const int XPConstant = 5000;
	const int XPMin = 100;
	const int XPSaturationLevel = 30;
	const int XPAddAfterSaturation = 75;
	const int XPMaxLevelAttainable = 100;
	const int LevelUpGoldDivider = 10;
	const int LevelUpCashMultiplier = 100;

	int xp;
	int currLevel;
	/// <summary>
	/// XP earned past the current level's cumulative threshold; nextLevelXP holds the cost of the
	/// next level alone, not a running total, so the two form a progress fraction.
	/// </summary>
	int currLevelXP;
	int nextLevelXP;
	public bool initialized = false;
	Dictionary<int,Dictionary<string,string>> unlocksAtXPLevelDict = new Dictionary<int, Dictionary<string, string>> ();
	public static event System.Action<int> onLevelUp;
	public int CurrLevelXP {
		get{ return currLevelXP; }
	}
	public int NextLevelXP {
		get{ return nextLevelXP; }
	}
	public int XP {
		get{ return xp;	}
	}
	public int CurrLevel {
		get{ return currLevel; }
	}

	void OnLevelWasLoaded(int level)
	{
		// Resyncs xp and level on every scene except the splash screen without calling
		// UpdateDetails, so no rewards are paid here.
		if (SceneManager.GetActiveScene().name != GameLevels.SplashScreen.ToString ()) {
						xp = VirtualStorage.GetItemBalance ("XP");
						currLevel = GetLevelForXP (xp);
				}

	}

	void OnEnable()
	{
		VirtualItem.onItemBalanceUpdated += HandleonVirtualItemBalanceUpdated;
		VirtualStorage.onVirtualStorageInit += HandleonVirtualStorageInit;
		GameDataManager.gameSaveUpdated += HandlegameSaveUpdated;

	}

	void OnDisable()
	{
		VirtualItem.onItemBalanceUpdated -= HandleonVirtualItemBalanceUpdated;
		VirtualStorage.onVirtualStorageInit -= HandleonVirtualStorageInit;
		GameDataManager.gameSaveUpdated -= HandlegameSaveUpdated;
	}

	void HandlegameSaveUpdated ()
	{
	}
	void HandlelevelUP (int newLevel,Dictionary<string,string> UnlocksDict)
	{

		GameObject itemTofill = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_LevelUpMenu");
		if (itemTofill != null) {
			UILevelUpMenu levelUpScreen = itemTofill.GetComponent<UILevelUpMenu> ();
			levelUpScreen.Initialize (newLevel, GetGoldForLevelUp (newLevel).ToString (),GetCashForLevelUp (newLevel).ToString ());
		}
	}


	void HandleonVirtualStorageInit ()
	{
		xp = VirtualStorage.GetItemBalance ("XP");
		// Setting currLevel from stored XP before UpdateDetails means levels earned in earlier
		// sessions are not rewarded again on load.
		currLevel = GetLevelForXP (xp);
		UpdateDetails ();
		initialized = true;
		InitComplete ();
	}

	void HandleonVirtualItemBalanceUpdated (VirtualItem vi, int balance, int amountAdded)
	{
		if (vi.ItemID == "XP") {
			xp = balance;
			UpdateDetails ();
			if (updateXPPoints != null) {
				updateXPPoints ();
			}
		}
	}

	void InitComplete()
	{
		UISplashScreen.UnRegisterSingleton (gameObject);
	}

	void UpdateDetails()
	{
		xp = VirtualStorage.GetItemBalance ("XP");

		int newLevel = GetLevelForXP (xp);

		// Each skipped level gets its own menu and rewards; going from level 3 to 5 in one update
		// pays levels 4 and 5.
		if (newLevel > currLevel) {
			// levelled up
			// show levelled up UI;
			for (int i=currLevel+1; i<=newLevel; i++) {
				HandlelevelUP (i, GetUnlocksDictionary (i));
				//Give Rewards
				VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash (GetCashForLevelUp (i));
				VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveGold (GetGoldForLevelUp (i));
				if(onLevelUp != null)
				{
					onLevelUp(i);
				}
			}
		}
		currLevel = newLevel;
		currLevelXP = xp - GetCumulativeXPForLevel (currLevel);
		nextLevelXP = GetXPForLevel (currLevel+1);
	}
	
	public void GiveXP(int points)
	{
		VirtualStorage.GiveItem ("XP", points);
	}

	public void TakeXP(int points)
	{
		VirtualStorage.TakeItem ("XP", points);
	}

	int GetLevelForXP(int xpp)
	{
		return BinarySearchForXP (xpp, 0, XPMaxLevelAttainable);
	}

	/// <summary>
	/// Returns the highest level whose cumulative threshold is at or below xpp, assuming thresholds
	/// rise with level. It bisects until the bounds are adjacent, then takes the lower bound. Zero
	/// XP gives level 1. Negative XP, or XP past the level-100 total, gives 0.
	/// </summary>
	int BinarySearchForXP(int xpp,int prevLevel,int nextLevel)
	{
		if (xpp == 0) {return 1;}
		if (xpp < 0 || xpp > GetCumulativeXPForLevel (XPMaxLevelAttainable)) {return 0;}
		if (xpp == GetCumulativeXPForLevel (prevLevel)) {return prevLevel;}
		if(xpp == GetCumulativeXPForLevel(nextLevel)){return nextLevel;}
		if (prevLevel + 1 == nextLevel) {
			return prevLevel;
		}
		int mid = (prevLevel + nextLevel) / 2;
		if (xpp < GetCumulativeXPForLevel (mid)) {
			return BinarySearchForXP (xpp, prevLevel, mid);
		} else {
			return BinarySearchForXP (xpp, mid, nextLevel);
		}
	}

	//Get Cumulative XP for level
	int GetCumulativeXPForLevel(int level)
	{
		// Levels 0 and 1 add nothing, so the total for level L is the XP needed to reach L from
		// scratch; each call loops over every level up to L.
		int xp = 0;
		for (int i=0; i<=level; i++) {
			xp+= GetXPForLevel (i);
		}
		return xp;
	}

	//Get XP for level
	int GetXPForLevel(int level)
	{
		if (level <= 1) {
			return 0;
		}
		// Levels 2 to 30 cost 100 plus the eased curve value. Levels 31 to 100 add a flat 75 each
		// on top of level 30's cost, so level 32 costs XP(30)+150. Higher levels cost the same as
		// level 100.
		if (level > 1 && level <= XPSaturationLevel) {
			return XPMin+(int)VELTEREL_Utilities.GetEaseInOutQuad (level, 0, XPConstant, XPSaturationLevel);
		}
		if (level <= XPMaxLevelAttainable) {
			return GetXPForLevel (XPSaturationLevel) + (level - XPSaturationLevel) * XPAddAfterSaturation;
		}
		return GetXPForLevel (XPMaxLevelAttainable);
	}

	//Just for Editing Time
	void DisplayXPForLevels()
	{
		for (int i=0; i<=40; i++) {
			Debug.Log ("XP For Level: "+ i+" is: "+ GetXPForLevel (i));
		}
	}

	public void RegisterUnlocks(Dictionary<string,string>unlocks,int level)
	{
		if (!unlocksAtXPLevelDict.ContainsKey (level)) {
			unlocksAtXPLevelDict.Add(level,new Dictionary<string,string>());
		}
		// Relies on a Dictionary's Keys and Values enumerating in matching order; an ID already
		// present at that level makes Add throw, whereas RegisterUnlock skips it.
		List<string> Keys=new List<string> (unlocks.Keys);
		List<string> Vals=new List<string> (unlocks.Values);
		for (int i=0; i<unlocks.Count; i++) {
			unlocksAtXPLevelDict[level].Add (Keys [i], Vals [i]);
		}
	}

	public void RegisterUnlock(string ID,string Name,int level)
	{
		if (!unlocksAtXPLevelDict.ContainsKey (level)) {
			unlocksAtXPLevelDict.Add(level,new Dictionary<string,string>());
		}
		if (!unlocksAtXPLevelDict [level].ContainsKey (ID)) {
			unlocksAtXPLevelDict [level].Add (ID, Name);
		}
	}

	public Dictionary<string,string> GetUnlocksDictionary(int level)
	{
		if (unlocksAtXPLevelDict != null && unlocksAtXPLevelDict.ContainsKey (level)) {
						return unlocksAtXPLevelDict [level];
				} else {
						return null;
				}

	}

	int GetGoldForLevelUp(int newLevel)
	{
		// Levels 2 to 9 give 1 gold, 10 to 19 give 2, and 20 upward give 3 after the clamp. The +1
		// on multiples of ten lifts them into the next band, e.g. level 10 gives ceil(1)+1 = 2.
		if (newLevel % LevelUpGoldDivider == 0) {
			int levelUpGold=Mathf.CeilToInt((float)newLevel/LevelUpGoldDivider) +1;
			levelUpGold = Mathf.Clamp (levelUpGold, 0, 3);
			return levelUpGold;
		} else {
			int levelUpGold=Mathf.CeilToInt((float)newLevel/LevelUpGoldDivider);
			levelUpGold = Mathf.Clamp (levelUpGold, 0, 3);
			return levelUpGold;
		}
	}

	int GetCashForLevelUp(int newLevel)
	{
		return newLevel * LevelUpCashMultiplier;
	}
}
