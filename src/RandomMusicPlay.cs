/*
 * Plays one of three clips on this object's AudioSource at random, picking a new one whenever
 * playback stops, and sets volume to 0 or 1 from the MusicOn preference. Awake finds or creates
 * the PHreferences object that Start and Update read, so it must run first. Update reloads it each
 * frame so a change made elsewhere takes effect.
 */
using UnityEngine;

public class RandomMusicPlay : MonoBehaviour {
	
	public AudioClip music1;
	public AudioClip music2;
	public AudioClip music3;
	private int randomMusic;
	private PHreferences pHreferences;
	
	
	// Use this for initialization
	void Awake(){

		//initiate PHreferences
		if (FindObjectOfType(typeof(PHreferences))!=null)
			pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
		else
			pHreferences = (PHreferences) ScriptableObject.CreateInstance("PHreferences");
			
		pHreferences.LoadPHreferences();
	}
	
	void Start () {
		if(pHreferences.GetInt("MusicOn", false) == 0)
		{
			GetComponent<AudioSource>().volume = 0;
		}
		if(pHreferences.GetInt("MusicOn", false) == 1)
		{
			GetComponent<AudioSource>().volume = 1;
		}
		chooseMusic();
		GetComponent<AudioSource>().Play ();
	}
	
	// Update is called once per frame
	void Update () {
		
		pHreferences.LoadPHreferences();
		
		// A value other than 0 or 1 leaves the volume as it was.
		if(pHreferences.GetInt("MusicOn", false) == 1)
		{
			GetComponent<AudioSource>().volume = 1;
		}
		if(pHreferences.GetInt("MusicOn", false) == 0)
		{
			GetComponent<AudioSource>().volume = 0;
		}
		
		if(GetComponent<AudioSource>().isPlaying == false)
		{
			chooseMusic();
			GetComponent<AudioSource>().Play ();
		}
		
		

	}
	
	void chooseMusic()
	{
		// The int overload excludes the upper bound, giving 0, 1 or 2; the same clip can be picked
		// twice in a row.
		randomMusic = Random.Range(0,3);
		
		switch (randomMusic)
		{
		case 0:
			GetComponent<AudioSource>().clip = music1;
			break;
		case 1:
			GetComponent<AudioSource>().clip = music2;
			break;
		case 2:
			GetComponent<AudioSource>().clip = music3;
			break;
		}
	}
}
