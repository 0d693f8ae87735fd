/*
 * Fills one reward row: label text and its colour, amount text, and an icon looked up by ID
 * through SpritesManager; the default colour argument is transparent black.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardElement : MonoBehaviour {

    public Text RewardForText;
    public Text RewardAmtText;
    public Image RewardTypeIcon;

    public void Inititalize(string ForText, string AmtText,string TypeIconID, Color col = default(Color))
    {
        RewardForText.text = ForText;
        RewardForText.color = col;
        RewardAmtText.text = AmtText;
        RewardTypeIcon.sprite = SpritesManager.Instance.GetUIIconFor(TypeIconID);
    }
}
