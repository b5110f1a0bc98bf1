/*
 * Shows the intro scene only on first launch. After Awake finds or creates and loads PHreferences,
 * Start jumps to "map" when introShow is 1, and both Start and OnSkipIntro set that flag when it
 * is absent.
 */
using UnityEngine;
using DG.Tweening;

public class IntroManager : MonoBehaviour {

    private PHreferences pHreferences;

    void Awake() {
        if (FindObjectOfType(typeof(PHreferences)))
        {
            pHreferences = FindObjectOfType(typeof(PHreferences)) as PHreferences;
        }
        else
        {
            pHreferences = ScriptableObject.CreateInstance<PHreferences>();
        }

        pHreferences.LoadPHreferences();
    }

	// Use this for initialization
	void Start () {
	    if(pHreferences.GetInt("introShow") == 1) Application.LoadLevel("map");

        if (!pHreferences.HasKey("introShow"))
        {
            pHreferences.SetInt("introShow", 1);
        }

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnSkipIntro()
    {

        if (!pHreferences.HasKey("introShow"))
        {
            pHreferences.SetInt("introShow", 1);
        }

        Application.LoadLevel("map");
    }
}
