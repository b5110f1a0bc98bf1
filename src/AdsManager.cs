using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;


public class AdsManager : MonoBehaviour {

	public static AdsManager instance = null;

    void OnEnable()
    {
        //Make this GameObject persist
        DontDestroyOnLoad(gameObject);

    }

    void Awake()
	{
		// Check if instance already exists
		if (instance == null)
			
			// if not, set instance to this
			instance = this;
		
		// If instance already exists and it's not this:
		else if (instance != this)
			
			// Then destroy this. This enforces our singleton pattern, meaning there can only ever be one instance of an AdsManager.
			Destroy(gameObject);    
	}

    void Start () {  
	
	}
    void Update()
    {

    
    }

    public void ShowAd()
    {
		// Shows the default placement only when it is ready; otherwise the call does nothing.
		if (Advertisement.IsReady())
        {
            Advertisement.Show();
            StartCoroutine(WaitForAd());
        }
    }

    public void ShowRewardedAd()
    {
		// If no rewarded video is ready, the reward is announced at once without showing an ad.
		if (Advertisement.IsReady("rewardedVideo"))
        {
			Debug.Log("show rew");
            var options = new ShowOptions
			{
				resultCallback = HandleShowRewardedResult
			};
            Advertisement.Show("rewardedVideo", options);
            StartCoroutine(WaitForAd());
        }else{
			
			Messenger.Broadcast("after watch ad");
		}
    }

    void HandleShowRewardedResult(ShowResult result)
    {
        // Only a finished ad grants the reward; skipped or failed ads broadcast nothing.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                Messenger.Broadcast("after watch ad");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    IEnumerator WaitForAd()
    {
        // Freezes game time while an ad is showing and restores the scale saved beforehand.
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        yield return null;

        while (Advertisement.isShowing)
            yield return null;

        Time.timeScale = currentTimeScale;          
    }
}
