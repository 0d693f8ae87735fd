/*
 * Level-up popup: it shows the new level and "+"-prefixed gold and cash, and plays the LevelUp
 * clip at 0.75 volume. Closing it returns the popup to the object pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelUpMenu : MonoBehaviour
{

	public Text LevelText;
	public Text GoldRewardText;
	public Text CashRewardText;


	public void Initialize (int newLevel, string gold, string cash)
	{
		LevelText.text = newLevel.ToString ();
		GoldRewardText.text = "+" + gold;
		CashRewardText.text = "+" + cash;
		VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip ("LevelUp", 0.75f, false, false, LeanTweenType.linear);
	}

	public void CloseMenu ()
	{
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (gameObject, null);
	}
}
