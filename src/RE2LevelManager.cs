/*
 * Keeps the campaign and arena level lists, loads levels, and stores the unlocked level count in
 * player prefs. Awake destroys any copy that is not the singleton instance.
 */
using System;
using UnityEngine;

public class RE2LevelManager : RE2Utility.Singleton<RE2LevelManager>
{
	[Serializable]
	public class RE2Level
	{
		public string name;

		public string techName;

		public string cutsceneTechName;

		public Sprite image;

		public void Load()
		{
			// When a cutscene name is set, the cutscene loads in place of the level.
			if (cutsceneTechName != string.Empty)
			{
				CustomLevelLoader.LoadLevel(cutsceneTechName);
			}
			else
			{
				CustomLevelLoader.LoadLevel(techName);
			}
		}
	}

	public string menuLevelName;

	public RE2Level[] campaingLevels;

	public RE2Level[] arenaLevels;

	public bool loadCampaingScreenAfterMenuLoaded;

	public int unlockedLevel
	{
		get
		{
			// Returns 1 until a value has been stored.
			return PlayerPrefsHelper.GetInt("RE2LevelManager.unlockedLevel", 1);
		}
		set
		{
			PlayerPrefsHelper.SetInt("RE2LevelManager.unlockedLevel", value);
		}
	}

	public int GetLevelIndex(string techName)
	{
		for (int i = 0; i < campaingLevels.Length; i++)
		{
			if (campaingLevels[i].techName == techName)
			{
				return i;
			}
		}
		// -1 means the name matched no campaign level. Arena levels are not searched.
		return -1;
	}

	private void Awake()
	{
		if (RE2Utility.Singleton<RE2LevelManager>.Instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
}
