using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Sets fullscreen from saved settings, copies level files to writable storage on first run, then
/// opens the main menu.
/// </summary>
public class SplashManager : MonoBehaviour {
	private PHreferences pHreferences;
	//dirty hack to cross load level jsons from android
	private bool isCopied;
	private float waitFor = 3;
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
		// On first launch the game defaults to fullscreen.
		if(!pHreferences.HasKey("FullscreenOn"))
		{
			pHreferences.SetInt("FullscreenOn", 1);
		}
		if(pHreferences.GetInt("FullscreenOn", false) == 1)
		{
			Screen.fullScreen = true;
		}
		else
		{
			Screen.fullScreen = false;
		}

        // The folder's existence is taken to mean the levels were already copied, so a partly
        // filled folder is not copied again.
        if(Directory.Exists(Application.persistentDataPath + "/Levels/"))
        {
            isCopied = true;
        }
        else
        {
            isCopied = false;
            AndroidFileCopy(string.Empty, Application.persistentDataPath+"/Levels/");
        }

        StartCoroutine(LoadMainMenu());
	}

	
	/// <summary>
	/// Copy time counts against the splash time, so the menu opens after at least three seconds in
	/// total.
	/// </summary>
	IEnumerator LoadMainMenu(){
		//wait until files that need to be copied from android are fully copied
		while(!isCopied)
		{
			// Each 0.1 second waited for copying is taken from the remaining splash wait, e.g. 1.2
			// seconds of copying leaves 1.8.
			waitFor -= .1f;
			yield return new WaitForSeconds(.1f);
		}	
		//then wait for the splash
		if(waitFor > 0)
		{
			yield return new WaitForSeconds(waitFor);
		}
		Application.LoadLevel("mainmenu");
	}

    public void AndroidFileCopy(string _filename, string _folderdest)
    {


        List<string> newFilesList = new List<string>();

        // Names 1..15 for each seasonal set and 1..100 for regular levels, 130 files in all.
        for (int i = 1; i < 16; i++)
        {
            newFilesList.Add("christmas" + i.ToString() + ".json");
        }

        for (int i = 1; i < 16; i++)
        {
            newFilesList.Add("halloween" + i.ToString() + ".json");
        }

        for (int i = 1; i < 101; i++)
        {
            newFilesList.Add("level" + i.ToString() + ".json");
        }

        StartCoroutine(CopyFilesAsyncAndroidCorutine(newFilesList.ToArray(), _folderdest));
    }

    IEnumerator CopyFilesAsyncAndroidCorutine(string[] filesNamesToCopy, string _folderdest)
    {
        string fromPath = Application.streamingAssetsPath + "/Levels/";
        string toPath = _folderdest;
        if (!Directory.Exists(toPath))
        {
            Directory.CreateDirectory(toPath);
        }
        foreach (string fileName in filesNamesToCopy)
        {
            WWW www = new WWW(fromPath + fileName);
            yield return www;

            // Written after each request finishes; a source that fails to load is skipped, so no
            // empty copy is left and the splash still goes on.
            if (string.IsNullOrEmpty(www.error))
            {
                System.IO.File.WriteAllBytes(toPath + fileName, www.bytes);
            }
            // Only after the final name is done does the splash continue.
            if (Array.IndexOf(filesNamesToCopy, fileName) == (filesNamesToCopy.Length - 1))
            {
                isCopied = true;
            }
        }
    }
}
