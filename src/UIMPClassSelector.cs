/*
 * Card for one drone class in the multiplayer picker. The entry fee is half the reward by integer
 * division, so a reward of 501 gives a fee of 250. A disabled overlay shows unless the currently
 * selected drone belongs to this class. Playing checks battery, class match and cash in that
 * order, then records the class and opens a room.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMPClassSelector : MonoBehaviour
{

	public Image ClassIcon;

	public Text FeeAmtText;
	public Text RewardAmtText;
	public Image DisabledImage;
	DroneData.DroneClass ClassType;
	private int _entryFeeAmt;

	public void Initialize (int rewardAmt, DroneData.DroneClass droneclass)
	{
		_entryFeeAmt = rewardAmt / 2;
		RewardAmtText.text = rewardAmt.ToString ();
		FeeAmtText.text = (rewardAmt / 2).ToString ();
		ClassType = droneclass;
		ClassIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetSpriteNameForDroneClass (droneclass));

		if (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneClassForDrone (CurrentGame.currSelectedDrone) == ClassType) {
			DisabledImage.enabled = false;
		} else {
			DisabledImage.enabled = true;
		}
	}

	public void PlayDroneClass ()
	{
		// Without enough battery, nothing happens here.
		if (VELTEREL_DR_Singleton<GameManager>.Instance.DoesUserHaveEnoughBattery ()) {
			if (VELTEREL_DR_Singleton<DronesDataManager>.Instance.GetDroneClassForDrone (CurrentGame.currSelectedDrone) == ClassType) {
				if (VELTEREL_DR_Singleton<ResourceManager>.Instance.Cash >= _entryFeeAmt) {
					VELTEREL_DR_Singleton<VELTEREL_DR_MultiplayerManager>.Instance.CurrentSelectedDroneClass = ClassType;
					VELTEREL_DR_Singleton<GameManager>.Instance.OpenMPRoom ();
				} else {
					VELTEREL_DR_Singleton<ResourceManager>.Instance.ShowInsufficientCash (_entryFeeAmt);
				}
			} else {
				// A drone of the wrong class shows a popup naming the required class instead of
				// opening a room.
				VELTEREL_DR_Singleton<UISystem>.Instance.OpenInfoPopUp (string.Format (VELTEREL_DR_Strings.CLASS_DRONE_REQUIRED, ClassType.ToString ()), string.Empty);
			}
		}
	}
}
