/*
 * Loads scenes by GameLevels name behind a loading screen and tells listeners before and after
 * each load. LoadLevel raises beforeLevelLoad, then a coroutine shows the screen, returns the
 * pooled objects and starts the async scene load; when the new scene arrives, afterLevelLoad is
 * raised and the screen stays up until every registered loading object has unregistered. Init must
 * run first, since it creates the loading screen that the show step uses.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LevelLoader : VELTEREL_DR_Singleton<LevelLoader>, IInitCallBack {

	// variables
	private GameObject levelLoadingScreen;
	/// <summary>
	/// Objects that hold the loading screen open; it is static so registering needs no instance,
	/// and adding the same object twice has no effect.
	/// </summary>
	private static List<GameObject> loadingObjects = new List<GameObject>();
	private UILevelLoading levelLoadingScript;

	public bool isLoadComplete;
	public string prevLevel = string.Empty;

	// events
	public static event System.Action<string> beforeLevelLoad;
	public static event System.Action<string> afterLevelLoad;

	void OnLevelWasLoaded()
	{
		StartCoroutine(WaitForLoadingObjects());

		if(afterLevelLoad != null)
		{
			afterLevelLoad(SceneManager.GetActiveScene().name);
		}
	}

	public void Init(System.Action callBack)
	{
		levelLoadingScreen = GameObject.Instantiate( Resources.Load<GameObject>("Prefabs/_UI/UI_LoadingCanvas"));
		
		levelLoadingScreen.transform.SetParent(this.gameObject.transform);
		levelLoadingScreen.transform.localPosition = Vector3.zero;
		levelLoadingScreen.SetActive(false);
		levelLoadingScript = levelLoadingScreen.GetComponent<UILevelLoading>();
		
		InitComplete();
		callBack();
	}

	private void InitComplete()
	{
		UISplashScreen.UnRegisterSingleton(this.gameObject);
	}

	public void LoadLevel(GameLevels levelName, bool showLoading = true)
	{
		if(beforeLevelLoad != null)
		{
			beforeLevelLoad(levelName.ToString());
		}

		prevLevel = SceneManager.GetActiveScene().name;
		// Resets the time scale so the 0.3 second WaitForSeconds before the load, which runs on
		// scaled time, still ends if the game was paused.
		Time.timeScale = 1;

		// Other GameLevels values start no load, though beforeLevelLoad has already fired and
		// prevLevel has changed.
		switch(levelName)
		{
			case GameLevels.MainLevel: StartCoroutine(LoadMainGameLevel());break;
			case GameLevels.MainMenu: StartCoroutine(LoadMainMenu(showLoading)); break;
			case GameLevels.CareerLevelsMap: StartCoroutine(LoadCareerLevelsMap()); break;
		}
	}

	private IEnumerator WaitForLoadingObjects()
	{
		// Waiting to the end of the frame lets objects in the new scene register before the list
		// is first checked.
		yield return new WaitForEndOfFrame();
		
		while( loadingObjects.Count > 0 )
		{
			yield return null;
		}
		
		HideLoading();
	}

	private IEnumerator LoadMainMenu(bool showLoading)
	{
		VELTEREL_DR_Singleton<AudioManager>.Instance.StopAllAudio( () =>
		{
		});

		if(showLoading)
		{
			ShowLevelLoading(() =>
			{
				StartCoroutine( LoadLevelAsynchronously(GameLevels.MainMenu) );
			});
		}
		else
		{
			StartCoroutine(LoadLevelAsynchronously(GameLevels.MainMenu));
		}

		yield return null;
	}

	private IEnumerator LoadMainGameLevel()
	{
		VELTEREL_DR_Singleton<AudioManager>.Instance.StopAllAudio( () =>
		{
		});

		ShowLevelLoading(() =>
		{
		   StartCoroutine( LoadLevelAsynchronously(GameLevels.MainLevel) );
		});

		yield return null;
	}

	private IEnumerator LoadCareerLevelsMap()
	{
		ShowLevelLoading(() =>
		{
			StartCoroutine( LoadLevelAsynchronously(GameLevels.CareerLevelsMap) );
		});

		yield return null;
	}

	public void ShowLevelLoading(System.Action callback)
	{
		levelLoadingScript.ShowLoading(() =>
		{
			// Pooled copies are returned only once the screen reports it is shown, before the
			// scene switch starts.
			ObjectPool.Instance.DisablePoolItems();
			callback();
		});
	}

	private void HideLoading()
	{
		if(levelLoadingScript != null)
		{
			levelLoadingScript.HideLoading();
		}
	}

	private IEnumerator LoadLevelAsynchronously(GameLevels levelName)
	{
		yield return new WaitForSeconds(0.3f);

		// The enum name must match a scene name in the build.
		SceneManager.LoadSceneAsync(levelName.ToString());
		
		yield return null;
	}

	public static void RegisterLoadingObject(GameObject obj)
	{
		if(!loadingObjects.Contains(obj))
		{
			loadingObjects.Add(obj);
		}
	}
	
	public static void UnregisterLoadingObject(GameObject obj)
	{
		if(loadingObjects.Contains(obj))
		{
			loadingObjects.Remove(obj);
		}
	}
}
