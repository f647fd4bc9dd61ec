/*
 * Reloads LevelNumber, which Awake takes from the current scene when current is set, after
 * clearing the zombies.
 */
using UnityEngine;

public class RestartLevel : MonoBehaviour
{
	public int LevelNumber;
	public bool current = true;
	void Awake()
	{
		if (current == true)
			LevelNumber = Application.loadedLevel;
	}
	public void Restart ()
	{
		Zombie.ClearZombies();
		Application.LoadLevelAsync(LevelNumber);
	}
}
