/*
 * Shows one objective row. Initialize stores the objective, then the row asks the objectives
 * manager for the objective's current target and fills in the text, progress, reward icon and
 * claim state from it. ClaimReward hands the claim to the manager and fetches the target again, so
 * the row then shows whatever target the manager reports next.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIObjective : MonoBehaviour {

    public Text ObjectiveText;
    public Text ProgressCountText;
    public Text RewardAmtText;
    public Image RewardTypeIcon;
    public Image ProgressBarImg;
    public Button RewardButton;
    public Image ClaimedImage;

    private VELTEREL_DR_Objective _obj;
    private VELTEREL_DR_ObjectiveTarget currTarget;

    public void Initialize(VELTEREL_DR_Objective obj)
    {
        _obj = obj;
        RefreshObjective();
    }

    void MapTargetToUI()
    {
        // Hidden first; only the Claimed status turns it back on.
        ClaimedImage.enabled = false;
        ObjectiveText.text = currTarget.displayStr;
        ProgressCountText.text = string.Format("{0}/{1}", currTarget.curr, currTarget.target);

        // Uses float division, so a progress of 3 out of 10 fills 0.3.
        ProgressBarImg.fillAmount = (float)currTarget.curr / (float)currTarget.target;
        
        VELTEREL_DR_ObjectiveReward rew = currTarget.reward;
        RewardAmtText.text = rew.count.ToString();
        RewardTypeIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(VELTEREL_DR_Singleton<GameManager>.Instance.GetSpriteNameForVirtualItemID(rew.virtualItemID));

        // Only Completed enables the claim button; Active and Claimed leave it off.
        if (currTarget.status == VELTEREL_DR_ObjectiveStatus.Completed)
        {
            RewardButton.interactable = true;
        }
        else
        {
            RewardButton.interactable = false;

            if (currTarget.status == VELTEREL_DR_ObjectiveStatus.Active)
            {
                ClaimedImage.enabled = false;
            }
            else if (currTarget.status == VELTEREL_DR_ObjectiveStatus.Claimed)
            {
                ClaimedImage.enabled = true;
            }       
        }
    }

    void RefreshObjective()
    {
        currTarget = VELTEREL_DR_Singleton<VELTEREL_DR_ObjectivesManager>.Instance.GetCurrentActiveTargetOfObjective(_obj.id);

        MapTargetToUI();
    }

    public bool isRewardAvailable()
    {
        // The null check lets a row that was never initialized report no reward.
        if (currTarget != null && currTarget.status == VELTEREL_DR_ObjectiveStatus.Completed)
        {
            return true;
        }

        return false;
    }

    public float GetCompletionPercentage()
    {
        // With curr 3 and target 10, this returns 30.
        return (100 * currTarget.curr / currTarget.target);
    }

    public void ClaimReward()
    {
        VELTEREL_DR_Singleton<VELTEREL_DR_ObjectivesManager>.Instance.ClaimReward(_obj.id);
        RefreshObjective();
    }

    
}
