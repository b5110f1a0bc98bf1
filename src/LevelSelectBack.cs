using UnityEngine;

/// <summary>
/// The back button of the level screens. GameModeManager and ChapterSelect set buttonState to the
/// screen that is open; a click broadcasts the message that closes that screen.
/// </summary>
public class LevelSelectBack : MonoBehaviour {

	public enum State
	{
		OnChapterSelect,
		OnLevelSelect1,
		OnLevelSelect2,
		OnLevelSelect3,
		OnLevelSelect4,
		OnHalloweenSelect,
		OnChristmasSelect,
		OnEasterSelect,
		OnCustomSelect
	};

	public State buttonState;

	public void OnClick() {
		switch (buttonState) {
			case State.OnChapterSelect:
				Messenger.Broadcast("back to game mode chapter");
				break;
			case State.OnLevelSelect1:
			case State.OnLevelSelect2:
			case State.OnLevelSelect3:
			case State.OnLevelSelect4:
				// Leaving a chapter's levels goes back to the chapters, so the next click closes them.
				Messenger.Broadcast("exit chapter selector");
				buttonState = State.OnChapterSelect;
				break;
			case State.OnHalloweenSelect:
				Messenger.Broadcast("back to game mode halloween");
				break;
			case State.OnChristmasSelect:
				Messenger.Broadcast("back to game mode christmas");
				break;
			case State.OnEasterSelect:
				Messenger.Broadcast("back to game mode easter");
				break;
			case State.OnCustomSelect:
				Messenger.Broadcast("back to game mode custom");
				break;
		}
	}
}
