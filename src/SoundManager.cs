using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;	
	public AudioClip flame;
	
	[System.Serializable]
	public class AudioPlayer
	{
		public float defaultVolume;
		public AudioClip[] clips;
		public AudioSource source;
		
		/// <summary>
		/// With no clips this does nothing. One source is reused, so a new call cuts off the clip
		/// still playing.
		/// </summary>
		public void PlayRandom(){
			if(clips.Length > 0){
				source.volume = defaultVolume * GlobalSettings.SoundVolume;
				source.clip = clips[ Random.Range(0, clips.Length)];
				source.Play();
			}
		}
	}
	
	public AudioPlayer steps;
	public AudioPlayer playerDamage;
	
	void Awake(){
		// Setting Instance and reading prefs here, not in Start, lets other scripts rely on both
		// from their Start.
		Instance = this;
		GlobalSettings.ReadPrefs();
	}
	
	void Start () {
	}
	
	void Update () {
		
	}
	
	public void PlaySteps(){
		steps.PlayRandom();		
	}
	
	public void PlayPlayerDamage(){
		playerDamage.PlayRandom();
	}
	
	public static AudioSource PlayClip(AudioClip clip, Vector3 pos, float spatial = 0.5f, float volume = 1, float radius = 1, float maxRadius = 500f)
	{
		if(clip){
	 		AudioSource a = MakeAudioSource(clip, pos, spatial, volume, radius, maxRadius);
			// The one-shot object is destroyed after clip.length seconds, so the returned source
			// is only valid until the clip ends.
			Destroy(a.gameObject, clip.length);
			return a;
		}
		else{
			Debug.LogError("ERROR: AudioClip is null: " + clip);
			return null;
		}
	}
	
 	public static AudioSource MakeAudioSource(AudioClip clip, Vector3 pos, float spatial = 0.5f, float volume = 1, float radius = 1, float maxRadius = 500f)
 	{
 		AudioSource a = (new GameObject("RE_oneshot")).AddComponent<AudioSource>();
 		a.playOnAwake = false;
 		a.transform.position = pos;
 		a.spatialBlend = spatial;
 		// The sound volume is applied once at creation. A setting changed later does not affect
 		// sounds already playing.
 		a.volume = volume * GlobalSettings.SoundVolume;
 		a.minDistance = radius;
 		a.maxDistance = maxRadius;
 		a.clip = clip;
 		a.Play();

 		return a;
 	}
	
	/// <summary>
	/// Plays the random clip.
	/// </summary>
	/// <param name='clips'>
	/// Clips to use.
	/// </param>
	/// <param name='pos'>
	/// Position.
	/// </param>
	/// <param name='source'>
	/// Source. Influenced by [out] modifier, dont forget to pass "out keyword". 
	/// Returns audio source responsible for the sound.
	/// </param>
	/// <param name='spatial'>
	/// Audio spatiality, 1 = 3D, 0 = 2D
	/// </param>
	/// <param name='volume'>
	/// Volume.
	/// </param>
    public static int PlayRandomClip(AudioClip[] clips, Vector3 pos, out AudioSource source, float spatial = 0.5f, float volume = 1)
    {
		// With an empty array this returns 0, which is also a valid index. Callers should tell the
		// cases apart by whether source is null.
		if(clips.Length > 0){
        	int i = Random.Range(0, clips.Length);
			source = PlayClip(clips[i], pos, spatial, volume);
			return i;
		}
		else {
			source = null;
			return 0;
		}
    }

}
