using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UIElement controls the availability of various type of endless modes. If user is a new user, endless mode is has to be unlocked by specific means. 
/// Returning players may be smoothly transitioned without requiring to unlock.
/// </summary>
public class UIEndlessModeType : MonoBehaviour {

	/// <summary>
	/// The type of mode this UIElement represents.
	/// </summary>
	public WeatherType ModeType;

	/// <summary>
	/// The lock object. Will be active if this endless mode is locked.
	/// </summary>
	public GameObject LockObj;

	/// <summary>
	/// Text identifying the level unlock requirement.
	/// </summary>
	public Text LevelReqText;

	Button _button;

	void Awake () {
		_button = GetComponent<Button> ();
	}

	void OnEnable () {
		UpdateLockStatus ();
	}

	/// <summary>
	/// A mode unlocks either by being waived with a key or by the player reaching the unlock level.
	/// Reaching exactly that level counts, for example level 5 of 5.
	/// </summary>
	void UpdateLockStatus () {
		bool isFreeFromLevelReq = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetEndlessModeFreeFromLevelReq (this.ModeType);
		if (isFreeFromLevelReq) {
			this.LockObj.SetActive (false);
			_button.interactable = true;
		} else {
			int endlessModeUnlockLevel = VELTEREL_DR_Singleton<GameManager>.Instance.GetEndlessModeUnlockLevel(this.ModeType);
			// The required level is shown even when the mode is already unlocked by level.
			LevelReqText.text = endlessModeUnlockLevel.ToString ();
			if (VELTEREL_DR_Singleton<ProgressionManager>.Instance.CurrLevel >= endlessModeUnlockLevel) {
				this.LockObj.SetActive (false);
				_button.interactable = true;
			} else {
				this.LockObj.SetActive (true);
				_button.interactable = false;
			}
		}
	}

	/// <summary>
	/// Unlocks this mode now.
	/// </summary>
	public void UnlockThisModeNow () {		//function called by ui button
		GameObject keyMenu = VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool(Tags.GameTags.UI, "UI_KeyRequiredMenu");
		keyMenu.GetComponent<UIKeyRequiredMenu> ().Initialize (delegate (bool isSuccess) {
			if (isSuccess) {
				// The waiver is persisted before the lock is refreshed, so UpdateLockStatus reads
				// the new state.
				VELTEREL_DR_Singleton<GameDataManager>.Instance.SetEndlessModeFreeFromLevelReq (this.ModeType);
				UpdateLockStatus ();
			}
		});
	}
}
