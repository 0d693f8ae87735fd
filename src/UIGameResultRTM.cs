/*
 * Shows the end-of-race result screen for a two-player real-time match and handles the rematch
 * handshake. Initialize resets the panel, stores the outcome, fills both player columns and the
 * middle class and reward area, then starts ProcessResults, a coroutine that reveals the heading,
 * crowns, the reward fly-to-winner animation and the reward rows at timed steps. While enabled it
 * listens to the multiplayer manager: an opponent data update refills player 2's column, and an
 * opponent rematch request is matched against the local request flag. Whichever request comes
 * second, local button or opponent event, opens the room and calls StartRematch. ResetToDefaults
 * returns pooled reward rows and clears all flags so the panel can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIGameResultRTM : MonoBehaviour , IResetToDefaults{

	public Text P1Name;
	public Image P1Icon;
	public Text P1Level;
	public Image P1DroneIcon;
	public Text P1RaceTimeText;
	public GameObject P1CrownObj;
	public Text P1StatsText;
	public GameObject P1WinStreakObj;
	public Text P1WinStreakText;

	public Text P2Name;
	public Image P2Icon;
	public Text P2Level;
	public Image P2DroneIcon;
	public Text P2RaceTimeText;
	public GameObject P2CrownObj;
	public Text P2StatsText;
	public GameObject P2WinStreakObj;
	public Text P2WinStreakText;

	public GameObject RewardContainer;
	public GameObject RewardAmtObj;
	public Text RewardAmtText;
	public Image CurrentClassIcon;
	public Image HeadingHighlighter;
	public Text Heading;
	public GameObject HeadingObj;
	public GameObject RewardsContainer;
	public GameObject RematchButtonNotifyObj;

	/// <summary>
	/// Raycasts stay blocked while the result sequence plays, so buttons cannot be pressed until
	/// ProcessResults finishes its waits.
	/// </summary>
	private CanvasGroup cg;

	private RTMPlayerScoreData _p1ScoreData;
	private RTMPlayerScoreData _p2ScoreData;
	private List<ResultRewardComponent> _rewardsList;

	private bool _isSuccess;
	private bool _isRaceVoid;
	private string _headingText;
	/// <summary>
	/// Reward rows taken from the pool by ProcessRewards; they are handed back in ResetToDefaults.
	/// </summary>
	private List<GameObject> rewardObjs = new List<GameObject>();

	/// <summary>
	/// Heading highlight tints for a local win and a local loss; a void race uses grey instead.
	/// </summary>
	Color32 winColor = new Color32(48,167,49,255);
	Color32 loseColor = new Color32(223,102,102,255);

	/// <summary>
	/// Each flag records one side's rematch request for this result; both are cleared in
	/// ResetToDefaults.
	/// </summary>
	bool isRematchRequested = false;
	bool isOpponentRematchRequested= false;

    // Use this for initialization
	void Awake(){
		
		// Initialize and ResetToDefaults use cg, so they rely on Awake having run first.
		cg = GetComponent<CanvasGroup>();
	}
	void OnEnable(){
		
		// Subscriptions last only while the panel is enabled, so a disabled or pooled panel does
		// not react to match events.
		VELTEREL_DR_MultiplayerManager.opponentRematchRequest += VELTEREL_DR_MultiplayerManager_opponentRematchRequest;
		VELTEREL_DR_MultiplayerManager.onPlayerDataUpdate += VELTEREL_DR_MultiplayerManager_onPlayerDataUpdate;
	}

	void OnDisable(){
		
		VELTEREL_DR_MultiplayerManager.opponentRematchRequest -= VELTEREL_DR_MultiplayerManager_opponentRematchRequest;
		VELTEREL_DR_MultiplayerManager.onPlayerDataUpdate -= VELTEREL_DR_MultiplayerManager_onPlayerDataUpdate;
	}

	private void VELTEREL_DR_MultiplayerManager_onPlayerDataUpdate()
	{
		// Refills player 2's column from the manager's cache; LoadP2Data reads _p2ScoreData, so it
		// relies on Initialize having stored it.
		LoadP2Data(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2dataCache);
	}

	private void VELTEREL_DR_MultiplayerManager_opponentRematchRequest()
	{
		// If the local player has not asked yet, the request is only recorded and the notify
		// marker shown; otherwise both sides have asked and the rematch starts here.
		if (!isRematchRequested)
		{
			isOpponentRematchRequested = true;
			RematchButtonNotifyObj.SetActive(true);
		}
		else
		{
			VELTEREL_DR_Singleton<GameManager>.Instance.OpenOrReloadMPRoomWithP2DataReady(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2dataCache);
			VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.StartRematch();
		}
	}

	public void Initialize(bool success, string resultHeading, List<ResultRewardComponent> rewardsList,
		RTMPlayerScoreData p1ScoreData, RTMPlayerScoreData p2ScoreData, bool isRaceVoid = false)
	{
		// Reset comes first so the previous result's crown, heading, reward rows and rematch flags
		// do not carry over.
		ResetToDefaults();
		_isRaceVoid = isRaceVoid;
		cg.blocksRaycasts = false;
		_rewardsList = rewardsList;
		_isSuccess = success;
		_headingText = resultHeading;
		_p1ScoreData = p1ScoreData;
		_p2ScoreData = p2ScoreData;

		// The score data fields are assigned above because LoadP1Data and LoadP2Data read them.
		LoadP1Data ();
		LoadP2Data (VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2dataCache);
		LoadMiddleAreaData ();

		StartCoroutine(ProcessResults());
		VELTEREL_DR_Singleton<AudioManager>.Instance.SetMusicVolume(0.5f);
		VELTEREL_DR_Singleton<VELTEREL_AdManager>.Instance.CheckIfAdToBeShown(2.0f);
	}

	/// <summary>
	/// Timeline from Initialize: heading at 1s, crown at 2s, reward fly at 3s, then at 4.5s input
	/// is enabled and reward rows start appearing.
	/// </summary>
	private IEnumerator ProcessResults()
	{
		yield return new WaitForSeconds(1.0f);

		ProcessHeading ();

		yield return new WaitForSeconds(1.0f);

		ShowCrown ();

		yield return new WaitForSeconds(1.0f);

		ShowRewardGoesToWinnerAnim ();

		// This wait matches the 1.5s reward tween, so rows appear only after the reward has
		// reached the winner.
		yield return new WaitForSeconds(1.5f);

		cg.blocksRaycasts = true;
		StartCoroutine (ProcessRewards(_rewardsList));
	}

	void ShowCrown()
	{
		// A void race shows no crown; success means the local player, shown as P1, won.
		if (!_isRaceVoid)
		{
			if (_isSuccess)
			{
				P1CrownObj.SetActive(true);
			}
			else
			{
				P2CrownObj.SetActive(true);
			}
		}
	}

	void ShowRewardGoesToWinnerAnim()
	{
		if (!_isRaceVoid)
		{
			if (_isSuccess)
			{
				// Reparenting to the winner's icon then tweening local position to zero moves the
				// reward onto the icon's centre; on completion it is hidden and put back in its
				// container, and ResetToDefaults reactivates it.
				RewardAmtObj.transform.SetParent(P1Icon.transform);
				RewardAmtObj.transform.localScale = Vector3.one;
				LeanTween.moveLocal(RewardAmtObj, Vector3.zero, 1.5f).setOnComplete(() =>
				{
					RewardAmtObj.gameObject.SetActive(false);
					RewardAmtObj.transform.SetParent(RewardContainer.transform);
					RewardAmtObj.transform.localPosition = Vector3.zero;
				});
			}
			else
			{
				RewardAmtObj.transform.SetParent(P2Icon.transform);
				RewardAmtObj.transform.localScale = Vector3.one;
				LeanTween.moveLocal(RewardAmtObj, Vector3.zero, 1.5f).setOnComplete(() =>
				{
					RewardAmtObj.gameObject.SetActive(false);
					RewardAmtObj.transform.SetParent(RewardContainer.transform);
					RewardAmtObj.transform.localPosition = Vector3.zero;
				});
			}
		}
	}

	private void LoadMiddleAreaData()
	{
		DroneData.DroneClass cl = VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass;
		CurrentClassIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(
			VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass(cl));
		
		// The cash shown is the reward for the drone class currently selected in the multiplayer
		// manager.
		RTM_ClassReward rew = VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMRewardForDroneClass(cl);
		RewardAmtText.text = rew.cash.ToString();
	}

	private void LoadP1Data()
	{
		// P1 is always the local player, whose name and icon come from the Google Play player
		// data.
		P1Name.text = SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.name;
		P1Icon.sprite = VELTEREL_Utilities.GetSpriteFromTexutre2D(SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.player.icon);
		P1Level.text = VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel.ToString();
		// A player who did not finish shows the DNF string instead of a race time.
		if (_p1ScoreData._didFinish)
		{
			P1RaceTimeText.text = VELTEREL_Utilities.GetSecondsInTimeFormat(_p1ScoreData._raceTime);
		}
		else
		{
			P1RaceTimeText.text = VELTEREL_DR_Strings.DNF;
		}
		P1DroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(CurrentGame.currSelectedDrone);

		RTMProfileData rrd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetRTMProfileData();
		P1StatsText.text = GetStatsText(rrd);
		// The streak badge appears only from 3 wins on; a streak of 2 hides it.
		if (rrd.currentWinStreak >= 3)
		{
			P1WinStreakObj.SetActive(true);
			P1WinStreakText.text = rrd.currentWinStreak + " Streak";
		}
		else
		{
			P1WinStreakObj.SetActive(false);
		}
	}
		
	private void LoadP2Data(VELTEREL_DR_MP_PlayerData p2data)
	{
		P2Name.text = p2data._playerName;
		// The guest icon is a placeholder until OnP2IconLoaded swaps in the opponent's photo.
		P2Icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor("GuestIcon");
		// The participant is looked up by id in the current room; if none is found the guest icon
		// stays.
		p2Participant = SA.Common.Pattern.Singleton<GooglePlayRTM>.Instance.currentRoom.GetParticipantById(p2data._pid);
		if(p2Participant != null)
		{
			// OnP2IconLoaded removes this handler itself once the photo arrives.
			p2Participant.SmallPhotoLoaded += OnP2IconLoaded;
			p2Participant.LoadSmallPhoto();
		}

		P2Level.text = p2data._playerXPLevel.ToString();
		if (_p2ScoreData._didFinish)
		{
			P2RaceTimeText.text = VELTEREL_Utilities.GetSecondsInTimeFormat(_p2ScoreData._raceTime);
		}
		else
		{
			P2RaceTimeText.text = VELTEREL_DR_Strings.DNF;
		}
		P2DroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(p2data._currDroneName);

		RTMProfileData rrd = p2data._rtmProfileData;
		P2StatsText.text = GetStatsText(rrd);
		if (rrd.currentWinStreak >= 3)
		{
			P2WinStreakObj.SetActive(true);
			P2WinStreakText.text = rrd.currentWinStreak + " Streak";
		}
		else
		{
			P2WinStreakObj.SetActive(false);
		}
	}

	string GetStatsText(RTMProfileData rtmd)
	{
		int total = rtmd.winCount + rtmd.lossCount;
		// The float cast avoids integer division: 7 wins and 3 losses give 70, and 2 wins and 1
		// loss give 66 because the value is truncated, not rounded. With no games played it shows
		// 0 instead of dividing by zero.
		int winRate = total > 0 ? (int)(100.0f*((float)rtmd.winCount/ total)) : 0;
		return string.Format("{0} W / {1} L [{2}%]", rtmd.winCount, rtmd.lossCount, winRate);
	}

	/// <summary>
	/// Kept in a field so OnP2IconLoaded can unsubscribe from the same participant.
	/// </summary>
	GP_Participant p2Participant;

	private void OnP2IconLoaded(Texture2D tex2d)
	{
		p2Participant.SmallPhotoLoaded -= OnP2IconLoaded;
		Sprite icon = VELTEREL_Utilities.GetSpriteFromTexutre2D(tex2d);
		// Falls back to the empty sprite when the texture cannot be turned into a sprite.
		if(icon == null){
			icon = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetEmptySprite();
		}
		P2Icon.sprite = icon;
	}
		
	private void ProcessHeading()
	{
		// A void race ignores the heading text passed to Initialize and shows the fixed void
		// string.
		if (_isRaceVoid)
		{
			HeadingHighlighter.color = Color.grey;
			Heading.text = VELTEREL_DR_Strings.RACE_VOID;
		}
		else
		{
			if (_isSuccess)
			{
				HeadingHighlighter.color = winColor;
			}
			else
			{
				HeadingHighlighter.color = loseColor;
			}
			Heading.text = _headingText;
		}
		HeadingObj.SetActive (true);
	}

	private IEnumerator ProcessRewards(List<ResultRewardComponent> rewards)
	{
		// One row per reward, 0.5s apart: with 3 rewards the rows appear at 0s, 0.5s and 1.0s.
		// NORMAL rewards use the plain element; any other display type uses the total element.
		for(int i = 0; i<rewards.Count; i++)
		{
			GameObject rew = null;
			if(rewards[i]._displayType == ResultRewardComponent.DisplayType.NORMAL)
			{
				rew = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_RewardElement");
			}
			else
			{
				rew = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_RewardElementTotal");
			}

			rew.transform.SetParent(RewardsContainer.transform);
			rew.transform.localScale = Vector3.one;
			rew.GetComponent<UIRewardElement>().Inititalize(rewards[i]._rewardForName, rewards[i]._rewardInfo,
				rewards[i]._rewardTypeIconID,rewards[i]._col);
			// Tracked so ResetToDefaults can return the row to the pool.
			rewardObjs.Add (rew);
			yield return new WaitForSeconds (0.5f);
		}
	}

	// called closing results screen
	public void ReturnToHomeAndLeaveMPRoom()
	{
		VELTEREL_DR_Singleton<GameManager>.Instance.EndGameSessionAndReturnToHome();
	}

	// called to initiate rematch
	public void RematchButton()
	{
		// Checks run in order: cash against the class entry fee, then battery, then whether the
		// opponent is still connected.
		int entryFee = VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMEntryFeeForDroneClass(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass);
		if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash < entryFee)
		{
			VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientCash(entryFee);
		}
		else if (VELTEREL_DR_Singleton<GameManager>.Instance.DoesUserHaveEnoughBattery())
		{
			if (VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2Connected)
			{
				// The first requester only sets its flag; if the opponent already asked, the
				// rematch starts now. In both cases the request is sent to the opponent.
				if (!isOpponentRematchRequested)
				{
					isRematchRequested = true;
				}
				else
				{
					VELTEREL_DR_Singleton<GameManager>.Instance.OpenOrReloadMPRoomWithP2DataReady(VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance._p2dataCache);
					VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.StartRematch();
				}
				VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.SendRematchRequest();
			}
			else
			{
				// A disconnected opponent gets a popup instead of a rematch request.
				VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp(VELTEREL_DR_Strings.OPPONENT_DISCONNECTED, string.Empty);
			}
		}
	}

	#region Default

	public void ResetToDefaults()
	{
		HeadingObj.SetActive(false);
		P1CrownObj.SetActive(false);
		P2CrownObj.SetActive(false);
		RematchButtonNotifyObj.SetActive(false);
		// The reward fly animation hides and reparents this object, so it is restored here before
		// the next result.
		RewardAmtObj.gameObject.SetActive(true);
		RewardAmtObj.transform.SetParent(RewardContainer.transform);
		RewardAmtObj.transform.localPosition = Vector3.zero;

		cg.blocksRaycasts = false;
		_rewardsList = null;
		_isSuccess = false;
		_headingText = string.Empty;
		_p1ScoreData = null;
		_p2ScoreData = null;
		_isRaceVoid = false;
		isRematchRequested = false;
		isOpponentRematchRequested = false;

		// Returns every spawned reward row so the pool can reuse them.
		for (int i = 0; i < rewardObjs.Count; i++)
		{
			VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool(rewardObjs[i], null);
		}
		rewardObjs.Clear();
	}

	#endregion
}
