/*
 * Plays sound effects and music through a pool of AudioSource components on this object, and
 * routes each source through the music or SFX mixer group. Init fills the pool, applies stored
 * volumes to the mixer and subscribes to the game's pause and resume events. SFX sources come from
 * GetSource and are tracked in playingSources or loopingSources; a coroutine returns each one to
 * the pool once it has stopped and is not recorded as paused. Music plays as a playlist coroutine
 * on one source, and stopping it fades that source to silence before pooling it, while
 * isBusyStoppingAudioSources holds back a new playlist until the fade ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.Audio;

/// <summary>
/// Pools AudioSource components on this object. SFX sources handed out, from the pool or added
/// when it is empty, sit in playingSources or loopingSources until returned. Music sources are
/// kept in neither list.
/// </summary>
public class AudioManager : VELTEREL_DR_Singleton<AudioManager>, IInitCallBack
{
	public enum SourceType
	{
		Music,
		SFX,
	}

	/// <summary>
	/// Default playlist volume used by PlayPlayList.
	/// </summary>
	const float musicSourceVolume = 0.75f;

	public int InitialPoolSize;

	public AudioMixer masterMixer;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup soundEffectsGroup;
	/// <summary>
	/// Idle sources. GetSource takes from the end and ReturnSourceToPool appends, so the pool
	/// behaves as a stack.
	/// </summary>
	public List<AudioSource> audioSourcePool = new List<AudioSource> ();
	public List<AudioSource> playingSources = new List<AudioSource> ();
	public List<AudioSource> loopingSources = new List<AudioSource> ();

    /// <summary>
    /// Set while a fade-out stop runs. StopAllAudio and StopMusic call their callback at once
    /// instead of starting a second stop, and playlist coroutines wait until the flag clears.
    /// </summary>
    bool isBusyStoppingAudioSources;
    bool isPlayingMusic;
	/// <summary>
	/// Sources paused by PauseAllAudio. PlayClipAndReturn and PlayListOfAudioClips treat a listed
	/// source as still busy, so a paused source is neither pooled nor advanced to the next clip.
	/// </summary>
	List<AudioSource> pausedStateList = new List<AudioSource>();

	float fadeOutDuration = 0.25f;
	float fadeInDuration = 1f;

    string audioPath = "Audio/SFX/";
    /// <summary>
    /// Keyed by clip name. A name that fails to load is cached as null, so Resources.Load runs only
    /// once per name.
    /// </summary>
    Dictionary<string, AudioClip> soundCache = new Dictionary<string, AudioClip>();

    Coroutine playlistCoroutine;
    /// <summary>
    /// Holds the current playlist's Music source. StopPlayList clears it.
    /// </summary>
    AudioSource playListSource;

	// this method should be called only by Game Manager
	public void Init(Action callBack)
	{
		// The pool is filled before any GetSource call. An empty pool makes every request add a
		// new component instead.
		LoadAudioSourcePool ();
        InitSoundVolumes();
        // Pausing silences only the sfx parameter. Resuming reapplies all stored values.
        GameManager.pauseGame += GameManager_pauseGame;
        GameManager.resumeGame += GameManager_resumeGame;
        callBack();
		InitComplete ();
    }

    private void OnLevelWasLoaded()
    {
        InitSoundVolumes();
    }

    void GameManager_resumeGame()
    {
        InitSoundVolumes();
    }

    void GameManager_pauseGame()
    {
        // -80 dB is the bottom of the mixer's volume range, so effects go silent while music keeps
        // its level.
        masterMixer.SetFloat("sfxVol", -80);
    }

    void InitComplete()
	{
		UISplashScreen.UnRegisterSingleton(this.gameObject);
    }

    void InitSoundVolumes()
    {
        // Stored values are decibels written straight to exposed mixer parameters. The default of
        // 0 leaves a group unattenuated.
        float currMusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0);
        float currSFXVolume = PlayerPrefs.GetFloat("SFXVolume", 0);
        masterMixer.SetFloat("musicVol", currMusicVolume);
        masterMixer.SetFloat("sfxVol", currSFXVolume);

        int currMuteToggle = PlayerPrefs.GetInt("MuteToggle", 0);
        // A MuteToggle of 1 drops the master group to -80 dB. Any other value gives 0 dB.
        masterMixer.SetFloat("masterVol", currMuteToggle == 1 ? -80 : 0);
    }



    /// <summary>
    /// Records that the current touch began over a UI element, so the click sound plays when that
    /// touch ends or is cancelled.
    /// </summary>
    bool didTouchUI = false;
    void Update()
    {
        // Only runs on Android and iOS, and reads only the first touch.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    //Check if we are touching a UI element
                    if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
                    {
                        didTouchUI = true;
                    }
                }

                if (Input.GetTouch(0).phase == TouchPhase.Canceled ||
                Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (didTouchUI == true)
                    {
                        didTouchUI = false;
                        PlayAudioClip("UIClick", 1, false, false, LeanTweenType.linear);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns null for a null clip. Otherwise the returned source goes back to the pool when it
    /// stops, after which the same component may be handed to another caller.
    /// </summary>
    public AudioSource PlayAudioClip(AudioClip clip, float volume = 1, bool isLoop = false, bool isFadeIn = false, LeanTweenType fadeType = LeanTweenType.linear)
	{
		AudioSource source = null;
		if (clip != null) 
		{			
			source = GetSource (SourceType.SFX, isLoop);	

			source.loop = isLoop;

			source.clip = clip;

			if (!isFadeIn) 
			{
				source.volume = volume;
			}
			else
			{
				source.volume = 0;
				// Fades from 0 to the target over fadeInDuration. For example, a volume of 0.8 is
				// reached after one second.
				LeanTween.value (gameObject, (val) => 
				{
					source.volume = val;
				}, source.volume, volume, fadeInDuration).setEase(fadeType);
			}
		    // Playback starts inside the coroutine. A looping source keeps isPlaying true, so it
		    // stays out of the pool until it is stopped.
		    StartCoroutine(PlayClipAndReturn(source));
        }

        return source;
	}
    
    //plays list of clips
    public void PlayPlayList(List<AudioClip> clips, float volume = musicSourceVolume, bool isLoop = true, bool isRandom = false)
    {
        if (clips != null)
        {
            // Set before the current playlist fades out and cleared in the callback, right before
            // the new playlist coroutine starts.
            isBusyStoppingAudioSources = true;
            StopPlayList(() =>
            {
                isBusyStoppingAudioSources = false;
                // The assignment inside the argument stores the new Music source in
                // playListSource. Music sources are kept out of the SFX lists.
                playlistCoroutine = StartCoroutine(PlayListOfAudioClips(clips, playListSource = GetSource(SourceType.Music, false), volume, isLoop, isRandom));
            });
        }
    }

    public AudioSource PlayAudioClip(string clipName, float volume = 1, bool isLoop = false, bool isFadeIn = false, LeanTweenType fadeType = LeanTweenType.linear)
    {
        AudioClip clip;
        if (!soundCache.ContainsKey(clipName))
        {
            clip = Resources.Load<AudioClip>(audioPath + clipName);
            soundCache.Add(clipName, clip);
        }
        else
        {
            clip = soundCache[clipName];
        }

        if (clip != null)
        {
            return PlayAudioClip(clip, volume, isLoop, isFadeIn,fadeType);
        }

        // Null when the name could not be loaded, including names cached as null.
        return null;
    }

	public void PlayAudioSource(AudioSource s)
	{
		if (s != null && s.clip != null) 
		{
			// Works for any caller-built source. When it stops, PlayClipAndReturn adds it to the
			// pool even if it never came from there.
			ConnectSourceToGroup(s,SourceType.SFX);
			s.Play ();
			StartCoroutine(PlayClipAndReturn(s));
		}
	}

    /// <summary>
    /// Unlike PlayAudioClip, this neither plays the source nor starts a return coroutine. The
    /// source stays listed and out of the pool until it is handed to PlayAudioSource. The clip may
    /// be null.
    /// </summary>
    public AudioSource GetNewAudioSourceWithClip(string clipName, bool isLoop = false)
    {
        AudioClip clip;
        if (!soundCache.ContainsKey(clipName))
        {
            clip = Resources.Load<AudioClip>(audioPath + clipName);
            soundCache.Add(clipName, clip);
        }
        else
        {
            clip = soundCache[clipName];
        }

        AudioSource returnSource = GetSource(SourceType.SFX, isLoop);
        returnSource.loop = isLoop;
        returnSource.clip = clip;
        returnSource.volume = 1;

        return returnSource;
    }

    //set the volume for music playlist
    public void SetMusicVolume(float percent)
    {
        // Scales the current volume, so calls compound. For example, 0.75 with percent 0.5 gives
        // 0.375, and a second 0.5 gives 0.1875.
        if (playListSource != null)
            playListSource.volume =  (percent * playListSource.volume);
    }

	// this stops an audio source by a fade away
	public void StopAudioSource(AudioSource s, float fadeDuration = 0.5f)
	{
		// Only sources found in either list are faded. The fade ends in Stop, and a source watched
		// by PlayClipAndReturn is then pooled on its next check.
		if (s != null && playingSources.Contains(s)) 
		{
			FadeOutSourceAndStop(s, fadeDuration);
		} 
		else if(s != null && loopingSources.Contains(s))
		{
			FadeOutSourceAndStop(s, fadeDuration);
		}
	}


    // this stops all audio
    public void StopAllAudio(Action callback)
    {
        if (!isBusyStoppingAudioSources)
        {
            isBusyStoppingAudioSources = true;
            StopPlayList(() =>
            {
                for (int i = 0; i < playingSources.Count; i++)
                {
                    FadeOutSourceAndStop(playingSources[i], fadeOutDuration);
                }
                for (int i = 0; i < loopingSources.Count; i++)
                {
                    FadeOutSourceAndStop(loopingSources[i], fadeOutDuration);
                }
                // Waits for fadeOutDuration plus one second, 1.25 s in total, before clearing the
                // busy flag and calling back.
                StartCoroutine(WaitForAllAudioToBeStopped(callback));
            });
        }
        else
        {
            callback();
        }


    }

    //stop the playlist (music)
    public void StopMusic(Action callback)
    {
        if (!isBusyStoppingAudioSources)
        {
            isBusyStoppingAudioSources = true;
            StopPlayList(() =>
            {
                isBusyStoppingAudioSources = false;
                callback();
            });
        }
        else
        {
            callback();
        }
    }

	// this pauses all audio
	public void PauseAllAudio()
	{
		for(int i = 0; i < playingSources.Count; i++)
		{
			playingSources[i].Pause();
			// The Contains check keeps each source listed only once across repeated pauses.
			if(!pausedStateList.Contains(playingSources[i]))
				pausedStateList.Add(playingSources[i]);
		}
		for(int i = 0; i < loopingSources.Count; i++)
		{
			loopingSources[i].Pause();
			if(!pausedStateList.Contains(loopingSources[i]))
				pausedStateList.Add(loopingSources[i]);
		}

        // The playlist source is recorded only if it is actually playing.
        if(playListSource!=null && playListSource.isPlaying)
        {
            playListSource.Pause();
            pausedStateList.Add(playListSource);
        }
	}

	// this resumes all paused audio
	public void ResumeAllAudio()
	{
		for(int i = 0; i < playingSources.Count; i++)
		{
			playingSources[i].UnPause();
			if(pausedStateList.Contains(playingSources[i]))
				pausedStateList.Remove(playingSources[i]);
		}
		for(int i = 0; i < loopingSources.Count; i++)
		{
			loopingSources[i].UnPause();
			if(pausedStateList.Contains(loopingSources[i]))
				pausedStateList.Remove(loopingSources[i]);
		}

        if(playListSource!=null)
        {
            playListSource.UnPause();
            if (pausedStateList.Contains(playListSource))
                pausedStateList.Remove(playListSource);
        }
	}

    public bool IsMusicPlaying()
    {
        if(playListSource!=null && playListSource.isPlaying)
        {
            return true;
        }
        return false;
    }

    void StopPlayList(Action callback)
    {
        try
        {
            // Any exception from StopCoroutine is swallowed, and the reference is cleared either
            // way.
            if(playlistCoroutine!=null)
            {
                StopCoroutine(playlistCoroutine);
            }
        }
        catch
        {
        }
        playlistCoroutine = null;
        if(playListSource!=null)
        {
            // Fades from the current volume to 0 over fadeOutDuration, then stops, pools and
            // clears the source before calling back. With no playlist source, the callback runs
            // synchronously.
            LeanTween.value(gameObject, (val) =>
            {
                playListSource.volume = val;
            }, playListSource.volume, 0, fadeOutDuration).setOnComplete(()=>
            {
                playListSource.Stop();
                ReturnSourceToPool(playListSource);
                playListSource = null;
                callback();
            });
        }
        else
        {
            callback();
        }
    }

	// this method check if an source was previously paused
	private bool GetPauseStateOf(AudioSource s)
	{
		if(pausedStateList.Contains(s))
			return true;
		return false;
	}

    IEnumerator PlayListOfAudioClips(List<AudioClip> clips, AudioSource s, float volume, bool loop, bool isRandom)
    {
        // Waits one frame at a time while a stop is in progress.
        while (isBusyStoppingAudioSources)
        {
            yield return null;
        }
        // With looping off, isPlaying drops at the end of each clip, which lets the for loop move
        // on.
        s.loop = false;
        s.volume = volume;
        if (isRandom)
        {
            RandomizePlaylist(clips);
        }
        // The list plays at least once; an empty list is not repeated.
        do
        {
            for (int i = 0; i < clips.Count; i++)
            {
                s.clip = clips[i];
                s.Play();
                // Checked once per second, so the next clip can start up to a second late. A
                // paused source holds the playlist on its current clip.
                while (s.isPlaying || GetPauseStateOf(s))
                {
                    yield return new WaitForSeconds(1f);
                }
            }
        } while (loop && clips.Count > 0);
    }

	// this method is coroutine to be able to wait and return once all sources are stopped
    IEnumerator WaitForAllAudioToBeStopped(Action callback)
	{
		// A fixed wait covers the 0.25 s fades; the sources are not checked.
		yield return new WaitForSeconds (fadeOutDuration+1f);
        isBusyStoppingAudioSources = false;
        callback();
    }

	/// <summary>
	/// Only stops the source and does not pool it. Its volume stays at 0, and PlayAudioClip and
	/// GetNewAudioSourceWithClip set volume again when a source is reused.
	/// </summary>
	private void FadeOutSourceAndStop(AudioSource s, float fadeDuration)
	{
		LeanTween.value (gameObject, (val) => 
		{
			s.volume = val;
		}, s.volume, 0, fadeDuration).setOnComplete(()=>
		{
			s.Stop();
		});
	}

    private void RandomizePlaylist(List<AudioClip> clips)
    {
        clips = VELTEREL_Utilities.ShuffleList(clips); 
    }

	// gets a source from the pool
	private AudioSource GetSource(SourceType type, bool isLoop)
	{
		AudioSource s;
		if (audioSourcePool.Count > 0) {
			s = audioSourcePool [audioSourcePool.Count - 1];
			audioSourcePool.RemoveAt (audioSourcePool.Count - 1);
        } else {
			// An empty pool grows by one component.
			s = gameObject.AddComponent<AudioSource> ();
		}
		// Music sources are left out of both tracking lists.
		if (type == SourceType.SFX) {
			if (isLoop) {
				loopingSources.Add (s);
			} else {
				playingSources.Add (s);
			}
		}
        ConnectSourceToGroup(s, type);
        return s;
	}

    private void ConnectSourceToGroup(AudioSource source, SourceType type)
    {
        switch(type)
        {
            case (SourceType.Music):
                source.outputAudioMixerGroup = musicGroup;
                break;
            case (SourceType.SFX):
                source.outputAudioMixerGroup = soundEffectsGroup;
                break;
        }
    }

	// load a pool of audio sources to hold sfx
	private void LoadAudioSourcePool()
	{
		for (int i = 0; i < InitialPoolSize; i++)
		{
			AudioSource s = gameObject.AddComponent<AudioSource> ();
			audioSourcePool.Add (s);
		}
	}

	// returns a source to the pool to be reused later
	private void ReturnSourceToPool(AudioSource s)
	{
		// The Contains check prevents duplicate pool entries when a source is returned twice.
		// Clip, pitch and loop are reset, but volume is not.
		if (s != null && !audioSourcePool.Contains (s)) 
		{
            s.clip = null;
            s.pitch = 1;
			s.loop = false;

			s.Stop ();

			audioSourcePool.Add (s);

			if (playingSources.Contains (s))
				playingSources.Remove (s);
			else if (loopingSources.Contains (s))
				loopingSources.Remove (s);
		}
	}

	IEnumerator PlayClipAndReturn(AudioSource s)
	{
		s.Play ();
		while (s.isPlaying || GetPauseStateOf (s)) 
		{
			// Polls every half second, so a source can be pooled up to 0.5 s after it finishes.
			yield return new WaitForSeconds (0.5f);
		}
		ReturnSourceToPool (s);
	}
}
