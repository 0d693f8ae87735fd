/*
 * Pre-match lobby for real-time multiplayer. It fills the local player (P1) side from Google Play
 * and progression data, and the opponent (P2) side from received player data. It then checks the
 * opponent's version, drone class and cash. When the manager reports all players ready, it
 * animates both cash stacks into the reward pot, counts up the reward, and after three seconds
 * charges fee and battery and loads MainLevel. Reset returns the panel to its waiting state and
 * stops pending coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SA.Common.Pattern;
using System;
using System.Collections.Generic;

public class UIMPRoom : MonoBehaviour, IResetToDefaults
{
	public Text P1Name;
	public Image P1Icon;
	public Text P1Level;
	public Image P1DroneIcon;
	public Text P1DroneName;
	public Image P1CashStack;
	public Text P1StatsText;
	public GameObject P1WinStreakObject;
	public Text P1WinStreakText;

	public Text P2Name;
	public Image P2Icon;
	public Text P2Level;
	public Image P2DroneIcon;
	public Text P2DroneName;
	public Image P2CashStack;
	public Text P2StatsText;
	public GameObject P2WinStreakObject;
	public Text P2WinStreakText;

	public GameObject RewardAmtObj;
	public Text RewardAmtText;

	public Image CurrentClassIcon;

	public GameObject StartingGameIndicatorObj;

	public CanvasGroup P2CG;

	public GameObject P2SideButtons;

	public Text StatusText;

	public GameObject CancelButton;

	public Button BackButton;

	public static event System.Action rtmRoomOpened;

	public static bool isOpen;

	private Coroutine autoExitCR;


	void OnEnable ()
	{
		VELTEREL_DR_MultiplayerManager.opponentPlayerLeftRoom += VELTEREL_DR_MultiplayerManager_playerLeftRoom;
		VELTEREL_DR_MultiplayerManager.allPlayerReadyToLoadLevel += VELTEREL_DR_MultiplayerManager_allPlayerReadyToLoadLevel;
		VELTEREL_DR_MultiplayerManager.onLeaveRTMRoom += VELTEREL_DR_MultiplayerManager_onLeaveRTMRoom;
	}

	void OnDisable ()
	{
		VELTEREL_DR_MultiplayerManager.opponentPlayerLeftRoom -= VELTEREL_DR_MultiplayerManager_playerLeftRoom;
		VELTEREL_DR_MultiplayerManager.allPlayerReadyToLoadLevel -= VELTEREL_DR_MultiplayerManager_allPlayerReadyToLoadLevel;
		VELTEREL_DR_MultiplayerManager.onLeaveRTMRoom -= VELTEREL_DR_MultiplayerManager_onLeaveRTMRoom;
	}

	void VELTEREL_DR_MultiplayerManager_onLeaveRTMRoom ()
	{
		Reset ();
	}

	private DroneData.DroneClass _currClass;

	void VELTEREL_DR_MultiplayerManager_allPlayerReadyToLoadLevel ()
	{
		// A failed opponent check leaves this false, so a mismatched room never starts the
		// countdown.
		if (isConsistentPlayerData) {
			// Fee and battery are taken when the three-second countdown ends, so a countdown
			// stopped by a player leaving takes nothing.
			StartingGameIndicatorObj.SetActive (true);
			ShowCashStackPooling ();
			StartCoroutine (LoadLevelAfterFewSeconds ());
		}
	}

	void VELTEREL_DR_MultiplayerManager_playerLeftRoom ()
	{
		Reset ();
	}

	void CheckConsistencyOfGame (VELTEREL_DR_MP_PlayerData pdata)
	{
		// The checks run in order: version, then same drone class, then opponent cash against this
		// class's entry fee. The first failure shows a popup that leaves the room and closes this
		// panel.
		if (pdata._playerRTMVersion != VELTEREL_DR_MultiplayerManager.rtmVersionCode) {
			isConsistentPlayerData = false;
			VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp (VELTEREL_DR_Strings.OPPONENT_GAME_VERSION_DIFFERENT, (isok) => {
				LeaveRoomAndClose ();
			});
		} else {
			DroneData.DroneClass opponentClass = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneClassForDrone (pdata._currDroneName);
			if (opponentClass != VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass) {
				isConsistentPlayerData = false;
				VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp (VELTEREL_DR_Strings.BOTH_PLAYERS_NEED_TO_SELECT_DRONE_OF_SAME_CLASS, (isok) => {

					LeaveRoomAndClose ();
				});
			} else if (pdata._playerCurrentCash >= VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMEntryFeeForDroneClass (opponentClass)) {
				isConsistentPlayerData = true;
			} else {
				isConsistentPlayerData = false;
				VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp (VELTEREL_DR_Strings.OPPONENT_DOES_NOT_HAVE_ENOUGH_CASH_TO_PLAY_THIS_CLASS, (isok) => {
					LeaveRoomAndClose ();
				});
			}
		}
	}

	public void InitializeWithP2Data (VELTEREL_DR_MP_PlayerData p2data)
	{
		try {
			// Reset comes first so a stale countdown is stopped and the consistency flag starts
			// true before the new opponent is checked.
			Reset ();
			LoadP1Data ();
			LoadP2Data (p2data);
			_currClass = VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass;
			CurrentClassIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass (_currClass));
			VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass = _currClass;
			// When the local player is short of cash, the insufficient-cash prompt only shows; the
			// room stays open.
			if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash < VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMEntryFeeForDroneClass (_currClass)) {
				VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientCash (VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMEntryFeeForDroneClass (_currClass));
			}
			CheckConsistencyOfGame (p2data);
		} catch (Exception e) {
			Debug.Log ("Exception in initialize mp room: " + e.Message + "\n" + e.StackTrace);
		}
	}

	/// <summary>
	/// Gates the match start; Reset sets it back to true, and CheckConsistencyOfGame sets its final
	/// value for each opponent.
	/// </summary>
	bool isConsistentPlayerData = true;

	public void Initialize ()
	{
		try {
			Reset ();
			LoadP1Data ();
			_currClass = VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass;
			CurrentClassIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass (_currClass));
			VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass = _currClass;
		} catch (Exception e) {
			Debug.Log ("Exception in initialize mp room: " + e.Message + "\n" + e.StackTrace);
		}
	}

	public void InitializeOnInviteAccepted ()
	{
		Initialize ();
		// After an accepted invite, the panel shows a loading state with only the cancel button
		// until opponent data arrives.
		P2SideButtons.SetActive (false);
		CancelButton.SetActive (true);
		StatusText.enabled = true;
		StatusText.text = VELTEREL_DR_Strings.LOADING;
	}

	void LoadP1Data ()
	{
		P1Name.text = GooglePlayManager.Instance.player.name;
		P1Icon.sprite = VELTEREL_Utilities.GetSpriteFromTexutre2D (GooglePlayManager.Instance.player.icon);
		P1Level.text = VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel.ToString ();
		P1DroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (CurrentGame.currSelectedDrone);
		P1DroneName.text = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneNameForID (CurrentGame.currSelectedDrone);
		RTMProfileData rtmd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetRTMProfileData ();
		P1StatsText.text = GetStatsText (rtmd);
		// The streak badge appears only at three or more wins in a row, so a streak of 2 stays
		// hidden.
		if (rtmd.currentWinStreak >= 3) {
			P1WinStreakObject.SetActive (true);
			P1WinStreakText.text = rtmd.currentWinStreak + " Streak";
		} else {
			P1WinStreakObject.SetActive (false);
		}
		// Both Initialize paths go through here, so isOpen and rtmRoomOpened are set on every room
		// open.
		isOpen = true;
		if (rtmRoomOpened != null) {
			rtmRoomOpened ();
		}

	}

	GP_Participant p2Participant;

	void LoadP2Data (VELTEREL_DR_MP_PlayerData p2data)
	{
		Debug.Log ("<color=green>**** Loading P2 Data</color>");
		P2Name.text = p2data._playerName;
		// A guest icon shows until the opponent's photo finishes loading.
		P2Icon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor ("GuestIcon");
		p2Participant = SA.Common.Pattern.Singleton<GooglePlayRTM>.Instance.currentRoom.GetParticipantById (p2data._pid);
		// The handler is attached before the load starts so the callback is not missed, and it
		// detaches itself when called.
		p2Participant.SmallPhotoLoaded += OnP2IconLoaded;
		p2Participant.LoadSmallPhoto ();
		P2Level.text = p2data._playerXPLevel.ToString ();
		P2DroneName.text = VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneNameForID (p2data._currDroneName);
		P2DroneIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (p2data._currDroneName);
		RTMProfileData rtmd = p2data._rtmProfileData;
		P2StatsText.text = GetStatsText (rtmd);

		if (rtmd.currentWinStreak >= 3) {
			P2WinStreakObject.SetActive (true);
			P2WinStreakText.text = rtmd.currentWinStreak + " Streak";
		} else {
			P2WinStreakObject.SetActive (false);
		}
		// With an opponent present, the P2 side shows, the search controls hide and Back is
		// disabled; Reset re-enables Back.
		P2CG.alpha = 1;
		P2SideButtons.SetActive (false);
		CancelButton.SetActive (false);
		StatusText.enabled = false;
		BackButton.interactable = false;
	}

	string GetStatsText (RTMProfileData rtmd)
	{
		int totalGames = rtmd.winCount + rtmd.lossCount;
		// The percentage is truncated: 2 wins and 1 loss give 66. With no games it is 0, which
		// avoids dividing by zero.
		int winPercentage = totalGames > 0 ? (int)(100f * ((float)rtmd.winCount / totalGames)) : 0;
		return string.Format ("{0} W / {1} L [{2}%]", rtmd.winCount, rtmd.lossCount, winPercentage);
	}

	void OnP2IconLoaded (Texture2D tex2d)
	{
		p2Participant.SmallPhotoLoaded -= OnP2IconLoaded;
		Sprite icon = VELTEREL_Utilities.GetSpriteFromTexutre2D (tex2d);
		// A photo that yields no sprite falls back to the empty sprite.
		if (icon == null) {
			icon = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetEmptySprite ();
		}
		P2Icon.sprite = icon;
	}

	void ShowCashStackPooling ()
	{
		P1CashStack.enabled = true;
		P2CashStack.enabled = true;
		// Both stacks move under the reward object and tween to its origin over one second. On
		// completion each is hidden and put back under its player's icon at zero.
		P1CashStack.transform.SetParent (RewardAmtObj.transform);
		P2CashStack.transform.SetParent (RewardAmtObj.transform);
		LeanTween.moveLocal (P1CashStack.gameObject, Vector3.zero, 1f).setOnComplete (() => {
			P1CashStack.enabled = false;
			P1CashStack.transform.SetParent (P1Icon.transform);
			P1CashStack.transform.localPosition = Vector3.zero;
		});
		LeanTween.moveLocal (P2CashStack.gameObject, Vector3.zero, 1f).setOnComplete (() => {
			P2CashStack.enabled = false;
			P2CashStack.transform.SetParent (P2Icon.transform);
			P2CashStack.transform.localPosition = Vector3.zero;
		});
		// A one-second tween waits for the stacks to arrive, then the reward text counts from 0 to
		// the class reward over half a second in whole numbers.
		LeanTween.value (gameObject, 0, 1, 1f).setOnComplete (() => {
			int reward = VELTEREL_DR_Singleton<GameManager>.Instance.GetRTMRewardForDroneClass (VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass).cash;
			LeanTween.value (gameObject, (float val) => {
				RewardAmtText.text = ((int)val).ToString ();
			}, 0, reward, 0.5f);
		});
	}

	IEnumerator LoadLevelAfterFewSeconds ()
	{
		yield return new WaitForSeconds (3f);
		// Cash and battery are charged only after the wait, so a Reset during the countdown
		// charges nothing.
		VELTEREL_DR_Singleton<ScoringSystem>.Instance.TakeCashAndBattery ();
		VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (GameLevels.MainLevel, true);
	}

	private void Reset ()
	{
		P2CG.alpha = 0;
		P2SideButtons.SetActive (true);
		CancelButton.SetActive (false);
		BackButton.interactable = true;
		StatusText.enabled = false;
		StartingGameIndicatorObj.SetActive (false);
		isConsistentPlayerData = true;
		// Stopping coroutines cancels a pending LoadLevelAfterFewSeconds.
		StopAllCoroutines ();
	}

	public void CancelEverything ()
	{
		Reset ();
		// Cancel clears the panel first and then leaves the room; the panel itself stays open.
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.LeaveMPRoom ();
	}

	public void FindQuickMatch ()
	{
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.FindMatch ();
		StatusText.enabled = true;
		// The status text switches to searching, and the quick-match and invite buttons give way
		// to cancel.
		StatusText.text = VELTEREL_DR_Strings.SEARCHING;
		P2SideButtons.SetActive (false);
		CancelButton.SetActive (true);
	}

	public void InviteFriend ()
	{
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.InviteFriends ();
	}

	public void LeaveRoomAndClose ()
	{
		VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.LeaveMPRoom ();
		// Leaving also returns the panel to the pool, where ResetToDefaults clears the cash stacks
		// and reward text.
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (gameObject, null);
	}

	#region IResetToDefaults implementation

	public void ResetToDefaults ()
	{
		// Pool-return cleanup: it marks the room closed, hides both cash stacks and zeroes the
		// reward text for the next use.
		isOpen = false;
		P1CashStack.enabled = false;
		P2CashStack.enabled = false;
		RewardAmtText.text = "0";
	}

	#endregion
}
