using UnityEngine;

/// <summary>
/// Reports the player's running score to the Play Games leaderboard.
/// </summary>
public class SocialManager : MonoBehaviour {

	public static SocialManager instance = null;

	void OnEnable()
	{
		//Make this GameObject persist
		DontDestroyOnLoad(gameObject);
	}

	void Awake()
	{
		// One instance is kept across scenes; a later copy destroys itself.
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);
	}

	public void AddScore(int score)
	{
		Social.ReportScore(score, "PLAY_GAMES_LEADERBOARD_SCORE", (bool success) => {
		});
	}
}
