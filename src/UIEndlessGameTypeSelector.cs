using UnityEngine;

/// <summary>
/// Weather picker for endless mode. Each choice sets the weather and then starts a Highscore run.
/// </summary>
public class UIEndlessGameTypeSelector : MonoBehaviour {

	void LoadEndlessMode () {
		// Without enough battery nothing happens, and no battery is consumed.
		if (VELTEREL_DR_Singleton<GameManager>.Instance.DoesUserHaveEnoughBattery ()) {
			VELTEREL_DR_Singleton<GameManager>.Instance.ConsumeOneGamesWorthBattery ();

			CurrentGame.currentLevelData = new LevelMap {
				_gameType = GameType.Highscore
			};
			VELTEREL_DR_Singleton<LevelLoader>.Instance.LoadLevel (GameLevels.MainLevel, true);
		}
	}

	/// <summary>
	/// Loads the sunny mode.
	/// </summary>
	public void LoadSunnyMode () {
		CurrentGame.currEndlessModeWeatherType = WeatherType.Sun;
		LoadEndlessMode ();
	}

	/// <summary>
	/// Loads the fog mode.
	/// </summary>
	public void LoadFogMode () {
		CurrentGame.currEndlessModeWeatherType = WeatherType.Fog;
		LoadEndlessMode ();
	}

	/// <summary>
	/// Loads the night mode.
	/// </summary>
	public void LoadNightMode () {
		CurrentGame.currEndlessModeWeatherType = WeatherType.Night;
		LoadEndlessMode ();
	}

	/// <summary>
	/// Loads the game type selector.
	/// </summary>
	public void LoadGameTypeSelector () {
		// Weather is reset to Sun when leaving, so a later entry does not keep the previous
		// choice.
		CurrentGame.currEndlessModeWeatherType = WeatherType.Sun;
		VELTEREL_DR_Singleton<ObjectPool>.Instance.ReturnItemToPool (this.gameObject, delegate {
			VELTEREL_DR_Singleton<ObjectPool>.Instance.GetItemFromPool (Tags.GameTags.UI, "UI_GameTypeSelector");
		});
	}
}
