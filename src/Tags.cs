/*
 * String tag names indexed by the GameTags enum. Both must keep the same order and count of 11,
 * because GetTagFor casts the enum straight to an array index. The nested classes hold constant
 * audio, sprite and prefab names.
 */
using UnityEngine;

public class Tags
{
	public static string[] TagValues = new string[11]{ "Player", "UI", "PersistentObject", "EnvBlock","FX","WindZone","CheckPoint","CheckpointCollider","EnvBoundary","Pickup","WeatherTrigger"};

	/// <summary>
	/// PersistenObject stands at index 2 and maps to "PersistentObject".
	/// </summary>
	public enum GameTags{Player,UI, PersistenObject, EnvBlock,FX,WindZone,CheckPoint,CheckpointCollider,EnvBoundary,Pickup,WeatherTrigger};

	public static string GetTagFor(GameTags tag)
	{
		return TagValues[(int)tag];
	}

	public static class AudioTags { public const string RocksFalling = "RocksFalling", LevelUp = "LevelUp"; }

	public static class SpritesName { public const string DollarCoin = "DollarCoin", GoldCoin = "GoldCoin"; }

	public static class Prefabs { public const string UI_Objective = "UI_Objective", UI_Profile = "UI_Profile", UI_SettingsMenu = "UI_SettingsMenu"; }
}
