using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class OverlayTests : World
{
	/// <summary>
	/// Creates a new GameObject with the given name and a single component of type T on it.
	/// </summary>
	static T Make<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

	[Fact]
	public void HudTextureIsDrawnScaledFromItsDesignSizeToTheScreen()
	{
		Engine.SetScreen(1920, 1200);
		HUD hud = Make<HUD>("HUD");
		hud.hudTexture = new Texture2D(1024, 128);
		hud.offsetX = 10;
		Engine.Step();
		GUI.DrawCall call = Assert.Single(GUI.drawn);
		Assert.Same(hud.hudTexture, call.texture);
		// The rect keeps the texture's own size at offsetX; all the scaling goes into the GUI
		// matrix.
		Assert.Equal((10f, 0f, 1024f, 128f), (call.rect.x, call.rect.y, call.rect.width, call.rect.height));
		// On a 1920x1200 screen the matrix scales both axes by 1.5.
		Assert.Equal(new Vector3(1.5f, 1.5f, 1), call.matrix.scale);
	}

	[Fact]
	public void FpsCounterShowsTheAveragedRateAndIsOffWithoutAGUIText()
	{
		GameObject counter = new GameObject("FPS");
		GUIText text = counter.AddComponent<GUIText>();
		counter.AddComponent<HUDFPS>();
		HUDFPS bare = Make<HUDFPS>("FPS without text");
		// Running 0.6 seconds in 0.02-second frames gives 30 frames. That is 50 per second, and
		// the averaged reading shows it as "50.00 FPS".
		Engine.Run(0.6f, 0.02f);
		Assert.Equal("50.00 FPS", text.text);
		Assert.Equal(Color.green, text.material.color);
		// A counter without a GUIText turns itself off, and it does so without logging an
		// exception.
		Assert.False(bare.enabled);
		Assert.Empty(Engine.exceptions);
	}

	[Fact]
	public void FpsColourIsRedBelowTenYellowFromTenAndGreenFromThirty()
	{
		GameObject counter = new GameObject("FPS");
		GUIText text = counter.AddComponent<GUIText>();
		counter.AddComponent<HUDFPS>();
		// Frame times of 0.2, 0.1 and 0.03125 seconds give 5, 10 and 32 FPS. Exactly 10 is already
		// yellow, and 32, being above 30, is green.
		foreach (var (dt, shown, colour) in new[] { (0.2f, "5.00 FPS", Color.red), (0.1f, "10.00 FPS", Color.yellow), (0.03125f, "32.00 FPS", Color.green) }) {
			// The reading is averaged, so after the rate changes the test runs frames for up to 2
			// seconds until the new value appears.
			Assert.True(Engine.RunUntil(() => text.text == shown, 2, dt), shown);
			Assert.Equal(colour, text.material.color);
		}
	}

	[Fact]
	public void ResolutionOverlayMarksEachTargetResolutionInTheEditor()
	{
		Engine.SetPlatform(RuntimePlatform.WindowsEditor);
		Make<PlaybackWindowSizer>("Resolutions");
		Engine.Step();
		// The expected coordinates come from the screen size a fresh world has, because this test
		// sets none.
		Assert.Equal(11, GUI.drawn.Count(d => d.kind == "Box"));
		Assert.Contains(GUI.drawn, d => d.kind == "Box" && d.rect.x == 793 && d.rect.y == 473);
		Assert.Contains(GUI.drawn, d => d.kind == "Label" && d.text == "800x480" && d.rect.x == 745 && d.rect.y == 465);
		Assert.Contains(GUI.drawn, d => d.kind == "Label" && d.text == "1280x800" && d.rect.x == 0 && d.rect.y == 0);
	}

	[Fact]
	public void ResolutionOverlayIsDrawnOnlyInTheEditor()
	{
		Make<PlaybackWindowSizer>("Resolutions");
		// No player platform draws anything, while the OSX editor draws the same 11 boxes as the
		// Windows editor.
		foreach (RuntimePlatform player in new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer, RuntimePlatform.Android }) {
			Engine.SetPlatform(player);
			Engine.Step();
			Assert.Empty(GUI.drawn);
		}
		Engine.SetPlatform(RuntimePlatform.OSXEditor);
		Engine.Step();
		Assert.Equal(11, GUI.drawn.Count(d => d.kind == "Box"));
	}

	[Fact]
	public void CustomCursorIsSetAgainEveryFrame()
	{
		CustomPointer pointer = Make<CustomPointer>("Pointer");
		pointer.cursorTexture = new Texture2D(32, 32);
		pointer.hotSpot = new Vector2(4, 2);
		Engine.Step();
		// The cursor is cleared between two frames, so finding it restored shows it is set again
		// on every frame, not only at start.
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		Engine.Step();
		Assert.Same(pointer.cursorTexture, Cursor.texture);
		Assert.Equal(new Vector2(4, 2), Cursor.hotspot);
		Assert.Equal(CursorMode.ForceSoftware, Cursor.mode);
	}

	[Fact]
	public void AdsManagerIsKeptIntoTheLevelAndHoldsGameTimeForTheAdsFrame()
	{
		Scenes.RegisterAll();
		Application.LoadLevel("mainmenu");
		Engine.Step();
		AdsManager ads = AdsManager.instance;
		GameObject.Find("button_level1").GetComponent<Button>().onClick.Invoke();
		// Clicking the level button loads "level", and the same AdsManager instance survives that
		// load.
		Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "level", 1));
		Assert.True(ads != null && AdsManager.instance == ads);

		ads.ShowAd();
		// ShowAd counts one show and pauses time; on the next frame Time.time stays put and
		// timeScale is back to 1, so the clock moves again only on the frame after.
		Assert.Equal(1, Advertisement.ShowCount);
		Assert.Equal(0f, Time.timeScale);
		float time = Time.time;
		Engine.Step();
		Assert.Equal(time, Time.time);
		Assert.Equal(1f, Time.timeScale);
		Engine.Step();
		Assert.True(Time.time > time);
	}

	[Fact]
	public void ASecondAdsManagerIsDestroyedWhenItsSceneLoadsAgain()
	{
		List<AdsManager> made = new List<AdsManager>();
		// The scene builder adds a fresh AdsManager on each load. On the second load that new one
		// is destroyed, so it compares equal to null, and the first one stays the instance.
		Engine.RegisterScene("menu", () => made.Add(new GameObject("AdsManager").AddComponent<AdsManager>()));
		Application.LoadLevel("menu");
		Engine.Step();
		Application.LoadLevel("menu");
		Engine.Step();
		Assert.True(made[0] != null && AdsManager.instance == made[0]);
		Assert.True(made[1] == null);
	}

	[Fact]
	public void RewardedAdRewardsAFinishedAdOrNoneReadyButNotASkippedOrFailedOne()
	{
		AdsManager ads = Make<AdsManager>("AdsManager");
		int rewards = 0;
		Messenger.AddListener("after watch ad", () => rewards++);
		// Of Skipped, Failed and Finished, only Finished broadcasts "after watch ad", which leaves
		// one reward.
		foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed, ShowResult.Finished }) {
			Advertisement.NextResult = result;
			ads.ShowRewardedAd();
			Engine.Step();
		}
		Assert.Equal(1, rewards);
		// With no ad ready, ShowRewardedAd still rewards, while ShowAd neither counts a show nor
		// pauses time.
		Advertisement.Ready = false;
		ads.ShowRewardedAd();
		ads.ShowAd();
		Assert.Equal(2, rewards);
		Assert.Equal(3, Advertisement.ShowCount);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ClickOnANotificationsColliderBroadcastsItsMessage()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		// The camera sits at z -10, facing the collider at the origin. A click at x 3 misses the
		// unit box; a click at the origin hits it.
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		GameObject button = new GameObject("Options button");
		button.AddComponent<BoxCollider>();
		button.AddComponent<SendNotification>().notificationName = "open options";
		int heard = 0;
		Messenger.AddListener("open options", () => heard++);
		Engine.Step();
		Click(new Vector3(3, 0, 0));
		Assert.Equal(0, heard);
		Click(Vector3.zero);
		Assert.Equal(1, heard);
	}

	[Fact]
	public void DialogDustPlaysItsParticleWhenItsAnimationAsks()
	{
		DialogDustParticle dialog = Make<DialogDustParticle>("Dialog");
		dialog.dustDialog = new GameObject("dust").AddComponent<ParticleSystem>();
		Engine.Step();
		// SendMessage calls PlayParticle by name, as an animation event would.
		dialog.SendMessage("PlayParticle");
		Assert.True(dialog.dustDialog.isPlaying);
	}
}
