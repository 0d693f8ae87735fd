using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System;
public class UISettings : MonoBehaviour {
	public Slider musicControl;
	public Slider soundEffectControl;
	public Slider SensitivitySlider;
	public Toggle muteToggle;
	public Toggle invertYToggle;

    public static event Action settingsChanged;


	private AudioMixer masterMixer;

	void Awake()
	{
		masterMixer = AudioManager.Instance.masterMixer;
	}
    /// <summary>
    /// when settings menu is opened, load the stored settings into the controls.
    /// </summary>
    void OnEnable()
    {
        InitSensitivity();
        InitInvertToggle();
        InitSound();
    }

    void InitInvertToggle()
    {
        if (PlayerPrefs.GetInt("InvertY", 0) == 1)
        {
            invertYToggle.isOn = true;
        }
        else
        {
            invertYToggle.isOn = false;
        }
    }

    void InitSensitivity()
    {
        // Sensitivity defaults to 1.0 when nothing has been saved yet.
        SensitivitySlider.value = PlayerPrefs.GetFloat("ControlSensitivity", 1.0f);
    }
	/// <summary>
    /// Initializes sound settings from stored values
	/// </summary>
	void InitSound()
	{
		// Volumes are mixer decibel values; 0 means full level, so a fresh install starts at full
		// volume.
		float musicVol = PlayerPrefs.GetFloat("MusicVolume", 0.0f);
		float sfxVol = PlayerPrefs.GetFloat("SFXVolume", 0.0f);
		musicControl.value = musicVol;
		soundEffectControl.value = sfxVol;

		masterMixer.SetFloat ("musicVol", musicVol);
		masterMixer.SetFloat ("sfxVol", sfxVol);

		int muteToggleVal = PlayerPrefs.GetInt ("MuteToggle", 0);
		muteToggle.isOn = (muteToggleVal==1)?true:false;
		// Mute drives the master group to -80 dB rather than disabling sources, so the music and
		// effects levels are kept.
		masterMixer.SetFloat("masterVol",(muteToggleVal == 1)?-80:0);
	}
	/// <summary>
	/// Sets the music volume.
	/// </summary>
    /// <param name="vol">volume value.</param>
    public void SetMusicVolume(float vol)
	{
		// The slider's lowest value of -40 is mapped to -80 dB so the bottom position is silent
		// rather than merely quiet.
		if (vol == -40)
			masterMixer.SetFloat ("musicVol", -80);
		else
			masterMixer.SetFloat ("musicVol", vol);
	}
    /// <summary>
    /// Sets the sound effects volume.
    /// </summary>
    /// <param name="vol">volume value.</param>
    public void SetSoundEffectsVolume(float vol)
	{
		if(vol==-40)
			masterMixer.SetFloat ("sfxVol", -80);
		else
			masterMixer.SetFloat ("sfxVol", vol);
	}
    /// <summary>
    /// Sets the sound toggle.
    /// </summary>
    /// <param name="tg">toggle value</param>
    public void SetSoundOnOff(Toggle tg)
	{
		// The toggle is on when sound is muted, matching the saved "MuteToggle" value of 1.
		if (tg.isOn) {
			masterMixer.SetFloat ("masterVol", -80);
		} else {
			masterMixer.SetFloat ("masterVol", 0);
		}
		SaveSettings ();
	}
	/// <summary>
	/// Closes the menu.
	/// </summary>
	public void CloseMenu()
	{
		// Saving before returning to the pool means closing always persists the current slider and
		// toggle state.
		SaveSettings();
		ObjectPool.Instance.ReturnItemToPool (this.gameObject, null);
	}
	/// <summary>
	/// Saves the settings.
	/// </summary>
	public void SaveSettings()
	{
		PlayerPrefs.SetFloat ("MusicVolume", musicControl.value);
		PlayerPrefs.SetFloat ("SFXVolume", soundEffectControl.value);
		PlayerPrefs.SetFloat ("ControlSensitivity", SensitivitySlider.value);
		int muteTogVal = (muteToggle.isOn) ? 1 : 0;
		PlayerPrefs.SetInt ("MuteToggle",muteTogVal);
        PlayerPrefs.SetInt("InvertY", (invertYToggle.isOn) ? 1 : 0);
		PlayerPrefs.Save ();
        // Listeners are told only after PlayerPrefs is written, so they can read the new values
        // from it.
        if (settingsChanged != null)
            settingsChanged();
    }

    /// <summary>
    /// open credits menu
    /// </summary>
    public void OpenCredits()
    {
        ObjectPool.Instance.GetItemFromPool(Tags.GameTags.UI,"UI_Credits");
    }
}
