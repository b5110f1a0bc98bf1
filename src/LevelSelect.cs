using UnityEngine;

/// <summary>
/// A level button's own open state, set in the scene. ChapterSelect opens chapter 1 from the one on
/// "button_level1".
/// </summary>
public class LevelSelect : MonoBehaviour {

	public bool levelEnabled;
}
