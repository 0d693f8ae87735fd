/*
 * XP bar and level label that follow ProgressionManager. Refresh copies the level and XP straight
 * onto the slider once progression or VirtualStorage is ready. Each XP update animates the bar
 * over two seconds while a tick sound plays. A level change is detected by a changed next-level
 * requirement, and the new values wait in buffers until the bar has filled.
 */
using UnityEngine;
using UnityEngine.UI;
using RalraTo;

public class UIXPBarScript : MonoBehaviour
{
    public Slider XPBar;
    public Text LevelText;

    private int currLevel;
    private int currLevelXP;
    private int nextLevelXP;
    private int newCurrXPBuffer;
    private int newNextLevelXPBuffer;

    private AudioSource source;

    void OnEnable()
    {
        ProgressionManager.updateXPPoints += HandleupdateXPPoints;
        VirtualStorage.onVirtualStorageInit += VirtualStorage_onVirtualStorageInit;
        if (ProgressionManager.Instance.initialized)
        {
            Refresh();
        }
    }

    void OnDisable()
    {
        ProgressionManager.updateXPPoints -= HandleupdateXPPoints;
        VirtualStorage.onVirtualStorageInit -= VirtualStorage_onVirtualStorageInit;
        // Leaving the screen fades out any tick sound that is still playing.
        AudioManager.Instance.StopAudioSource(source, 0.5f);
        source = null;
    }

    void VirtualStorage_onVirtualStorageInit()
    {
        Refresh();
    }

    void HandleupdateXPPoints()
    {
        newCurrXPBuffer = ProgressionManager.Instance.CurrLevelXP;
        newNextLevelXPBuffer = ProgressionManager.Instance.NextLevelXP;
        // Any tick sound left from an earlier update is stopped before a new one starts.
        AudioManager.Instance.StopAudioSource(source, 0.1f);
        source = null;
        source = AudioManager.Instance.PlayAudioClip("TickSFX",0.15f,true,false,LeanTweenType.linear);
        // For example, with the bar at 80 of 100 and a level-up to 20 of 150, the bar fills from
        // 80 to 100, then OnLevelChange sets the maximum to 150 and animates 0 to 20. Without a
        // level-up, the bar animates straight to the new XP.
        if (nextLevelXP != newNextLevelXPBuffer)
        {
            LeanTween.value(gameObject, SetXPBarValue, XPBar.value, nextLevelXP, 2).setOnComplete(OnLevelChange);
        }
        else
        {
            LeanTween.value(gameObject, SetXPBarValue, XPBar.value, newCurrXPBuffer, 2).setOnComplete(()=>
            {
                AudioManager.Instance.StopAudioSource(source, 0.5f);
                source = null;
            });
        }
    }
    void SetXPBarValue(float value)
    {
        XPBar.value = value;
    }

    void OnLevelChange()
    {
        currLevel = ProgressionManager.Instance.CurrLevel;
        LevelText.text = currLevel.ToString();

        // The buffered values are adopted only here, so the next update compares against the new
        // requirement.
        currLevelXP = newCurrXPBuffer;
        nextLevelXP = newNextLevelXPBuffer;

        XPBar.minValue = 0;
        XPBar.maxValue = newNextLevelXPBuffer;
        XPBar.value = XPBar.minValue;

        LeanTween.value(gameObject, SetXPBarValue, 0, ProgressionManager.Instance.CurrLevelXP, 2).setOnComplete(() =>
        {
            AudioManager.Instance.StopAudioSource(source, 0.1f);
            source = null;
        });

    }

    // Use this for initialization
    void Start()
    {
        if (ProgressionManager.Instance.initialized)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        currLevel = ProgressionManager.Instance.CurrLevel;
        currLevelXP = ProgressionManager.Instance.CurrLevelXP;
        nextLevelXP = ProgressionManager.Instance.NextLevelXP;
        XPBar.minValue = 0;
        XPBar.maxValue = nextLevelXP;
        XPBar.value = currLevelXP;
        LevelText.text = currLevel.ToString();
    }
}
