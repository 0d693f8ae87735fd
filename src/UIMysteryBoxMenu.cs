/*
 * Runs the mystery box screen. On enable it reads the last-opened time from saved game data and
 * adds the box duration to get an end time. It then starts a once-a-second loop that shows the
 * countdown, the fill bar and the box's ready or locked look. Once the countdown has passed,
 * tapping the box shakes it for two seconds, grants and shows a cash or gold reward, saves the
 * current unbiased UTC time as the new start, and raises onMysteryBoxOpen so listeners can reread
 * the timer. CloseBox and CloseMenu swap back to the closed view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class UIMysteryBoxMenu : MonoBehaviour
{
    /// <summary>
    /// Raised only after the reward is granted and the new timer is saved, so a listener that reads
    /// saved data gets the new start.
    /// </summary>
    public static event Action onMysteryBoxOpen;

    public Animator anim;
    public Text TimerText;
    public Image FillImg;
    public Image closedBox;
    public Image effectBG;

    public GameObject closedObj;
    public GameObject openedObj;
    public GameObject rewardObj;

    public Image rewardBG;
    public Image rewardTypeIcon;
    public Text rewardAmtText;

    public Color effectCashBGColor;
    public Color effectGoldBGColor;
    public Color effectCashRewardBGColor;
    public Color effectGoldRewardBGColor;

    private DateTime timerEndStamp;
    private DateTime timerStartStamp;
    private bool isReadyToOpen;
    /// <summary>
    /// Stays set for the length of the shake. It blocks a second open even though the next tick
    /// turns the button back on while isReadyToOpen is still true.
    /// </summary>
    private bool didClick;

    private Button closedBoxBtn;

    private void Awake()
    {
        closedBoxBtn = closedBox.GetComponent<Button>();
    }

    private void OnEnable()
    {
        ReadCurrentTimerAndProcess();
    }

    public void OpenBox()
    {
        if (isReadyToOpen && !didClick)
        {
            didClick = true;
            VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip(Tags.AudioTags.RocksFalling);
            closedBoxBtn.interactable = false;
            // Shakes for 2 seconds with strength 8, vibrato 30 and randomness 90, with no snapping
            // or fade. The reward and the timer reset happen only when the shake completes.
            closedBox.transform.DOShakePosition(2f, 8f, 30, 90, false, false).OnComplete(() =>
            {
                VELTEREL_DR_Singleton<AudioManager>.Instance.PlayAudioClip(Tags.AudioTags.LevelUp);

                closedObj.SetActive(false);
                GetAndShowReward();
                SetOpenedTimer();

                // The box is no longer ready; the next tick reads the new timer.
                isReadyToOpen = false;
                didClick = false;

                if (onMysteryBoxOpen != null)
                {
                    onMysteryBoxOpen();
                }
            });
        }
    }

    private void GetAndShowReward()
    {
        // Any reward type other than Cash is shown and paid as gold.
        MysteryBoxReward reward = VELTEREL_DR_Singleton<GameManager>.Instance.GetMysteryBoxReward();

        //Show reward in UI
        openedObj.SetActive(true);
        rewardAmtText.text = reward.amount.ToString();

        //Install the reward and show appropriate UI
        if (reward.rewardType == MysteryBoxRewardType.Cash)
        {
            effectBG.color = effectCashBGColor;
            rewardBG.color = effectCashRewardBGColor;
            rewardTypeIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(Tags.SpritesName.DollarCoin);

            VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveCash(reward.amount);
        }
        else
        {
            effectBG.color = effectGoldBGColor;
            rewardBG.color = effectGoldRewardBGColor;
            rewardTypeIcon.sprite = VELTEREL_DR_Singleton<SpritesManager>.Instance.GetUIIconFor(Tags.SpritesName.GoldCoin);

            VELTEREL_DR_Singleton<ResourceManager>.Instance.GiveGold(reward.amount);
        }
    }

    private void ReadCurrentTimerAndProcess()
    {
        MysteryBoxData mbd = VELTEREL_DR_Singleton<GameDataManager>.Instance.GetMysteryBoxData();
        // The stored stamp is converted to UTC so that it compares with UnbiasedTime's UtcNow.
        timerStartStamp = mbd.LastOpenedTimerStamp.ToUniversalTime();

        timerEndStamp = timerStartStamp.AddSeconds(GameManager.mysteryBoxDuration);

        StartCoroutine(UpdateTimerDetails());
    }

    IEnumerator UpdateTimerDetails()
    {
        while (true)
        {
            TimeSpan currTimerSpan = timerEndStamp - UnbiasedTime.Instance.UtcNow();

            if (currTimerSpan.TotalSeconds < 0)
            {
                isReadyToOpen = true;
                // A passed timer is clamped to zero, so the fill bar drops to empty instead of
                // going negative.
                currTimerSpan = new TimeSpan(0, 0, 0);
                SetReadyToOpen();
            }
            else
            {
                isReadyToOpen = false;

                // Hours come from TotalHours, so they can go past 23: 26 h 5 min 3 s shows as
                // "26:05:03".
                TimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)currTimerSpan.TotalHours, currTimerSpan.Minutes, currTimerSpan.Seconds);
            }

            SetFillImageValue(currTimerSpan);
            SetClosedBoxState();

            yield return new WaitForSeconds(1);
        }
    }

    private void SetClosedBoxState()
    {
        if (isReadyToOpen)
        {
            // The bool is written only when the Animator is initialized and the value differs, so
            // it changes once per state switch rather than on every tick.
            if (anim.isInitialized && !anim.GetBool("ReadyToOpen"))
            {
                anim.SetBool("ReadyToOpen", true);
            }

            closedBoxBtn.interactable = true;
            closedBox.color = Color.white;
        }
        else
        {
            if (anim.isInitialized && anim.GetBool("ReadyToOpen"))
            {
                anim.SetBool("ReadyToOpen", false);
            }

            closedBoxBtn.interactable = false;
            closedBox.color = Color.red;
        }
    }

    private void SetFillImageValue(TimeSpan ts)
    {
        // Fill is the remaining whole seconds over the duration. With a 3600-second duration and
        // 900.7 seconds left, 900 / 3600 gives 0.25, so the bar empties as the box nears ready.
        float totalSeconds = (int)ts.TotalSeconds;
        FillImg.fillAmount = totalSeconds / GameManager.mysteryBoxDuration;
    }

    private void SetReadyToOpen()
    {
        TimerText.text = VELTEREL_DR_Strings.OPEN;
    }

    private void SetOpenedTimer()
    {
        // The new start is the current unbiased UTC time. It is saved so that the next OnEnable,
        // and any listener of onMysteryBoxOpen, reads it.
        timerStartStamp = UnbiasedTime.Instance.UtcNow();
        timerEndStamp = timerStartStamp.AddSeconds(GameManager.mysteryBoxDuration);

        MysteryBoxData myData = new MysteryBoxData();

        myData.LastOpenedTimerStamp = timerStartStamp;

        VELTEREL_DR_Singleton<GameDataManager>.Instance.SetMysteryBoxData(myData);
    }

    public void CloseBox()
    {
        openedObj.SetActive(false);
        closedObj.SetActive(true);
    }

    public void CloseMenu()
    {
        CloseBox();
        VELTEREL_DR_Singleton<GameManager>.Instance.CloseMysteryBoxMenu();
    }
}
