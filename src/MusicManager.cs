using UnityEngine;

/// <summary>
/// Loops one clip and keeps its volume and mute state in step with GlobalSettings.
/// </summary>
public class MusicManager : MonoBehaviour {

	public AudioClip music;
	private AudioSource source;
	
	void Awake() {
		source = gameObject.AddComponent<AudioSource>();
		source.clip = music;
		source.loop = true;
		source.Play();
		
		UpdateSource();
	}

	void Update () {
		// This re-applies the settings every frame, so changes in settings take effect without any
		// notification.
		UpdateSource();
	}
	
	void UpdateSource() {
		source.volume = GlobalSettings.MusicVolume;
		source.mute = !GlobalSettings.MusicEnabled;
	}
}
