/*
 * Plays game sound effects on this object's AudioSource when named Messenger events arrive, and
 * mutes or unmutes that source from the SoundOn preference. Awake finds or creates the
 * PHreferences object that Start and Update read. OnEnable subscribes one handler per event and
 * OnDisable unsubscribes the same ones, so handlers run only while the component is enabled. Most
 * handlers call PlayOneShot with their clip; the drop and teleport handlers instead set the
 * source's clip and play it only when nothing is playing.
 */
using UnityEngine;

public class SFX : MonoBehaviour {
	
	public AudioClip bombFX;
	public AudioClip slideFX;
	public AudioClip connectFX;
	public AudioClip dropFX;
	public AudioClip crumbleFX;
	public AudioClip grayFX;
	public AudioClip magnetButtonFX;
	public AudioClip magnetOnFX;
	public AudioClip magnetOffFX;
	public AudioClip mudFX;
	public AudioClip spikeFX;
	public AudioClip teleportInOutFX;
	public AudioClip trophyOutFX;
	public AudioClip dialogDropFX;
	public AudioClip blockButtonFX;
	public AudioClip bloomstoneFX;
	public AudioClip starsFX1;
	public AudioClip starsFX2;
	public AudioClip starsFX3;
	private PHreferences pHreferences;
	
	// Use this for initialization
	void Awake ()
	{
		//initiate PHreferences
		if (FindObjectOfType(typeof(PHreferences))!=null)
			pHreferences = (PHreferences) FindObjectOfType(typeof(PHreferences));
		else
			pHreferences = (PHreferences) ScriptableObject.CreateInstance("PHreferences");
			
		pHreferences.LoadPHreferences();
	}	
	
	void Start () {
		// Sets the starting volume before any event can play.
		if(pHreferences.GetInt("SoundOn", false) == 0)
		{
			GetComponent<AudioSource>().volume = 0;
		}
		if(pHreferences.GetInt("SoundOn", false) == 1)
		{
			GetComponent<AudioSource>().volume = 1;
		}
	}
	
	void OnEnable()
	{
		// Each event string here must match a Broadcast sent elsewhere, and the matching
		// RemoveListener in OnDisable must use the same string and handler; a typo means that
		// sound never plays.
		Messenger.AddListener("sfx slide", new Callback(OnSlide));
		Messenger.AddListener("sfx connect", new Callback(OnConnect));
		Messenger.AddListener("sfx drop", new Callback(OnDrop));
		Messenger.AddListener("sfx crumble", new Callback(OnCrumble));
		Messenger.AddListener("sfx gray", new Callback(OnGray));
		Messenger.AddListener("sfx magnet button", new Callback(OnMagnetButton));
		Messenger.AddListener("sfx magnet on", new Callback(OnMagnetOn));
		Messenger.AddListener("sfx magnet off", new Callback(OnMagnetOff));
		Messenger.AddListener("sfx mud", new Callback(OnMud));
		Messenger.AddListener("sfx spike", new Callback(OnSpike));
		Messenger.AddListener("sfx teleport", new Callback(OnTeleport));
		Messenger.AddListener("sfx trophy", new Callback(OnShowTrophy));
		Messenger.AddListener("sfx dialog drop", new Callback(OnDialogDrop));
		Messenger.AddListener("sfx block button", new Callback(OnBlockButton));
		Messenger.AddListener("sfx bloomstone", new Callback(OnBloomstone));
		Messenger.AddListener("sfx star one", new Callback(OnStarsOne));
		Messenger.AddListener("sfx star two", new Callback(OnStarsTwo));
		Messenger.AddListener("sfx star three", new Callback(OnStarsThree));
		Messenger.AddListener("sfx bomb", new Callback(OnBomb));
	}
	
	void OnDisable()
	{
		// Removes each subscription added in OnEnable, so a disabled or destroyed SFX object is no
		// longer called back through Messenger.
		Messenger.RemoveListener("sfx slide", new Callback(OnSlide));
		Messenger.RemoveListener("sfx connect", new Callback(OnConnect));		
		Messenger.RemoveListener("sfx drop", new Callback(OnDrop));
		Messenger.RemoveListener("sfx crumble", new Callback(OnCrumble));
		Messenger.RemoveListener("sfx gray", new Callback(OnGray));
		Messenger.RemoveListener("sfx magnet button", new Callback(OnMagnetButton));
		Messenger.RemoveListener("sfx magnet on", new Callback(OnMagnetOn));
		Messenger.RemoveListener("sfx magnet off", new Callback(OnMagnetOff));
		Messenger.RemoveListener("sfx mud", new Callback(OnMud));
		Messenger.RemoveListener("sfx spike", new Callback(OnSpike));
		Messenger.RemoveListener("sfx teleport", new Callback(OnTeleport));
		Messenger.RemoveListener("sfx trophy", new Callback(OnShowTrophy));
		Messenger.RemoveListener("sfx dialog drop", new Callback(OnDialogDrop));
		Messenger.RemoveListener("sfx block button", new Callback(OnBlockButton));
		Messenger.RemoveListener("sfx bloomstone", new Callback(OnBloomstone));
		Messenger.RemoveListener("sfx star one", new Callback(OnStarsOne));
		Messenger.RemoveListener("sfx star two", new Callback(OnStarsTwo));
		Messenger.RemoveListener("sfx star three", new Callback(OnStarsThree));
		Messenger.RemoveListener("sfx bomb", new Callback(OnBomb));

	}
	
	// Update is called once per frame
	void Update () {
		// Reads SoundOn every frame so the source follows the preference. Unlike
		// RandomMusicPlay.Update, it does not call LoadPHreferences, so it sees whatever the
		// PHreferences object found in Awake currently holds. Values other than 0 or 1 leave the
		// volume as it was.
		if(pHreferences.GetInt("SoundOn", false) == 0)
		{
			GetComponent<AudioSource>().volume = 0;
		}
		if(pHreferences.GetInt("SoundOn", false) == 1)
		{
			GetComponent<AudioSource>().volume = 1;
		}
	}

	
	void OnSlide()
	{
		// PlayOneShot mixes the clip on top of anything already playing, so overlapping events are
		// each heard, scaled by the source volume.
		GetComponent<AudioSource>().PlayOneShot(slideFX);
	}
	
	void OnConnect()
	{
		GetComponent<AudioSource>().PlayOneShot(connectFX);
	}	
	
	void OnDrop()
	{
		// Uses the source's own clip rather than PlayOneShot. A drop that arrives while the source
		// reports playing is ignored instead of stacking on the sound already heard.
		if(!GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().clip = dropFX;
			GetComponent<AudioSource>().Play ();
		}
	}
	
	void OnCrumble()
	{
		GetComponent<AudioSource>().PlayOneShot(crumbleFX);
	}
	
	void OnGray()
	{
		GetComponent<AudioSource>().PlayOneShot(grayFX);
	}
	
	void OnMagnetButton()
	{
		GetComponent<AudioSource>().PlayOneShot(magnetButtonFX);
	}	
	
	void OnMagnetOn()
	{
		GetComponent<AudioSource>().PlayOneShot(magnetOnFX);
	}
	
	void OnMagnetOff()
	{
		GetComponent<AudioSource>().PlayOneShot(magnetOffFX);
	}
	
	void OnMud()
	{
		GetComponent<AudioSource>().PlayOneShot(mudFX);
	}
	
	void OnSpike()
	{
		GetComponent<AudioSource>().PlayOneShot(spikeFX);
	}
	void OnTeleport()
	{
		// Same guard as OnDrop: teleport events that arrive while the source is playing are
		// dropped, and the teleport clip replaces the source's clip.
		if(!GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().clip = teleportInOutFX;
			GetComponent<AudioSource>().Play ();
		}
	}	
	void OnBomb()
	{
		GetComponent<AudioSource>().PlayOneShot(bombFX);
	}
	void OnShowTrophy()
	{
		GetComponent<AudioSource>().PlayOneShot(trophyOutFX);
	}
	void OnDialogDrop()
	{
		GetComponent<AudioSource>().PlayOneShot(dialogDropFX);
	}
	void OnBlockButton()
	{
		GetComponent<AudioSource>().PlayOneShot(blockButtonFX);
	}	
	void OnBloomstone()
	{
		GetComponent<AudioSource>().PlayOneShot(bloomstoneFX);
	}
	void OnStarsOne()
	{
		GetComponent<AudioSource>().PlayOneShot(starsFX1);
	}
	void OnStarsTwo()
	{
		GetComponent<AudioSource>().PlayOneShot(starsFX2);
	}
	void OnStarsThree()
	{
		GetComponent<AudioSource>().PlayOneShot(starsFX3);
	}
}
