/*
 * Loads level3 in the "level" scene with a few tiles and element prefabs built here, then moves
 * blocks with swipes, drags and taps and checks where they end up. Level registers the prefabs,
 * writes the level file, points LevelToLoad at it and steps twice, so every test starts from a
 * loaded level. Elements are found by name, sounds are caught through Messenger listeners into
 * heard, and panels are read through their anchored position. The bomb and the carrier are
 * assembled by hand on top of a loaded level, and the last two tests build a page-of-buttons scene
 * of their own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ElementTests : World
{
	/// <summary>
	/// A new list per test, since xUnit makes a new instance for each one.
	/// </summary>
	readonly List<string> heard = new List<string>();

	/// <summary>Loads level3 (no tutorial) in the "level" scene, built from the element prefabs and the tiles given.</summary>
	void Level(params (string tile, float x, float y)[] tiles)
	{
		Scenes.RegisterAll();
		Engine.RegisterPrefab("platform", go => {
			go.tag = "helper";
			go.AddComponent<BoxCollider>();
			// Explodes are checked by finding "explosion(Clone)", so the platform needs this
			// prefab from Resources.
			go.AddComponent<PlatformMover>().explosion = Resources.Load("explosion") as GameObject;
		});
		// Mud and the teleport entrance lie in the floor; their trigger reaches into the cell above.
		// A block appears inside the exit, whose trigger is smaller than its cell.
		Engine.RegisterPrefab("mud", go => {
			go.tag = "static";
			Trigger(go, new Vector3(1, 1.2f, 1));
			go.AddComponent<Mud>().mudParticle = Particle(go);
		});
		Engine.RegisterPrefab("spikesHolder", go => {
			go.tag = "static";
			go.AddComponent<BoxCollider>();
			go.AddComponent<Spike>();
		});
		Engine.RegisterPrefab("fragileHolder", go => {
			go.tag = "static";
			go.AddComponent<BoxCollider>();
			// The fragile test checks that this animation is playing once the tile crumbles.
			Scenes.Animated(go, "fragileDestroy", 1);
			go.AddComponent<Fragile>();
		});
		Engine.RegisterPrefab("teleportIn", go => {
			go.tag = "helper";
			Trigger(go, new Vector3(1, 1.2f, 1));
			go.AddComponent<TeleportIn>().teleportWormhole = Particle(go);
		});
		Engine.RegisterPrefab("teleportOut", go => {
			go.tag = "helper";
			Trigger(go, Vector3.one * 0.5f);
			go.AddComponent<TeleportOut>().teleportWormhole = Particle(go);
		});
		Engine.RegisterPrefab("magnet", go => {
			go.tag = "helper";
			go.AddComponent<BoxCollider>();
			go.AddComponent<MoveMagnet>();
			// Whatever is parented under this child, one cell below the magnet, counts as the
			// block the magnet holds.
			Scenes.Obj("triggerHelper", go).transform.localPosition = new Vector3(0, -1, 0);
		});
		// A lone coin far off keeps the level from being cleared.
		WriteLevel("level3", 99, tiles.Append(("tile_1x1", 9, 0)).Append(("coin", 9, 1)).ToArray());
		// Must be set before loading the scene, as the level scene reads which level to build from
		// it.
		Prefs().SetString("LevelToLoad", "level3");
		Application.LoadLevel("level");
		Engine.Step();
		Engine.Step();
	}

	static void Trigger(GameObject go, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = true;
	}

	static ParticleSystem Particle(GameObject parent)
	{
		// Tests read whether the effect is on through the activeSelf of this child object.
		return Scenes.Obj("particle", parent).AddComponent<ParticleSystem>();
	}

	static void SwipeBy(GameObject block, float dx)
	{
		// Starts on the block so the swipe picks it; only the x direction is moved.
		Swipe(At(block), At(block) + new Vector3(dx, 0, 0));
	}

	void Listen(params string[] messages)
	{
		// Each listener records its own message, so the assertions can check order and count.
		foreach (string m in messages) Messenger.AddListener(m, () => heard.Add(m));
	}

	static GameObject Named(string name) { return GameObject.Find(name); }
	static Vector3 At(GameObject go) { return go.transform.position; }
	static Vector2 Panel(string name) { return GameObject.Find(name).GetComponent<RectTransform>().anchoredPosition; }

	[Fact]
	public void BlockLandsOnPlatformRidesItAndStepsOff()
	{
		// The bone drops from y 3 onto the platform at y 1; the tile at (3, 2) is the ledge it
		// later steps onto at (3, 3).
		Level(("tile_1x1", 2, 0), ("platform", 2, 1), ("bone", 2, 3), ("tile_1x1", 3, 2));
		GameObject platform = Named("platform"), bone = Named("bone");
		Engine.Run(0.6f);
		Assert.Same(platform.transform, bone.transform.parent);
		Engine.RunUntil(() => At(platform).y > 1.95f, 2);
		// A rider sits exactly one unit above the platform, within three decimal places.
		Assert.Equal(At(platform).y + 1, At(bone).y, 3);
		// A swipe of 1.5 moves the bone one cell right, onto the ledge.
		SwipeBy(bone, 1.5f);
		Engine.Run(0.5f);
		Assert.Null(bone.transform.parent);
		Assert.Equal(new Vector3(3, 3, 0), At(bone));
		Engine.Run(1);
		Assert.Equal(new Vector3(3, 3, 0), At(bone));
		// The platform keeps rising past the ledge while the bone stays put.
		Assert.True(At(platform).y > 3);
	}

	[Fact]
	public void PlatformCarryingARiderTurnsWhereTheRiderMeetsTheCeiling()
	{
		// The tile at (2, 5) is the ceiling: with the bone one above the platform, the platform
		// must turn back at y 3, when the bone reaches y 4.
		Level(("tile_1x1", 2, 0), ("platform", 2, 1), ("bone", 2, 3), ("tile_1x1", 2, 5));
		GameObject platform = Named("platform"), bone = Named("bone");
		Engine.Run(0.5f);
		float max = 0, min = 9;
		// 330 steps cover a full trip up and down, and the rider must stay one above the platform
		// in every one.
		for (int i = 0; i < 330; i++) {
			Engine.Step();
			max = Mathf.Max(max, At(platform).y);
			min = Mathf.Min(min, At(platform).y);
			Assert.Equal(At(platform) + Vector3.up, At(bone));
		}
		Assert.Equal(3, max, 2);
		Assert.Equal(1, min, 2);
	}

	[Fact]
	public void SecondRiderExplodesStopsThePlatformAndOpensRetry()
	{
		// The skull falls from y 7 onto the bone already riding the platform.
		Level(("tile_1x1", 2, 0), ("platform", 2, 1), ("bone", 2, 3), ("skull", 2, 7));
		GameObject platform = Named("platform"), bone = Named("bone");
		Engine.Run(1.5f);
		Assert.Null(Named("skull"));
		Assert.NotNull(Named("explosion(Clone)"));
		Assert.Same(platform.transform, bone.transform.parent);
		// The retry panel at (0, 0) means it has slid into view.
		Assert.Equal(Vector2.zero, Panel("PanelRetry"));
		Vector3 stopped = At(platform);
		Engine.Run(0.7f);
		Assert.Equal(stopped, At(platform));
	}

	[Fact]
	public void MudStopsAndHoldsTheBlockWithParticlesAndSound()
	{
		// A floor from x 0 to 4 with mud at x 2; the bone starts at the left end.
		Level(("tile_1x1", 0, 0), ("tile_1x1", 1, 0), ("mud", 2, 0), ("tile_1x1", 3, 0), ("tile_1x1", 4, 0), ("bone", 0, 1));
		Listen("sfx mud");
		GameObject mud = Named("mud"), bone = Named("bone");
		// A swipe of 4 would carry it to the end, but the mud stops it at (2, 1).
		SwipeBy(bone, 4);
		Engine.Run(0.5f);
		Assert.Equal(new Vector3(2, 1, 0), At(bone));
		Assert.Same(mud.transform, bone.transform.parent);
		Assert.True(mud.GetComponent<Mud>().mudParticle.gameObject.activeSelf);
		Assert.Contains("sfx mud", heard);
		// A held block ignores later swipes.
		SwipeBy(bone, 2);
		Engine.Run(2);
		Assert.Equal(new Vector3(2, 1, 0), At(bone));
		Assert.False(mud.GetComponent<Mud>().mudParticle.gameObject.activeSelf);
	}

	[Fact]
	public void SpikesDestroyTheBlockAndOpenRetry()
	{
		// The bone is one cell left of the spikes, so a swipe of 1 puts it on them.
		Level(("tile_1x1", 0, 0), ("tile_1x1", 1, 0), ("spikesHolder", 2, 0), ("tile_1x1", 3, 0), ("bone", 1, 1), ("skull", 3, 1));
		Listen("sfx connect");
		SwipeBy(Named("bone"), 1);
		Engine.Run(1.2f);
		Assert.Null(Named("bone"));
		Assert.NotNull(Named("explosion(Clone)"));
		Assert.Contains("sfx connect", heard);
		Assert.Equal(Vector2.zero, Panel("PanelRetry"));
	}

	[Fact]
	public void FragileTileCrumblesOnTheSecondSeparateStep()
	{
		// The tile at (2, -3) is where the bone lands once the fragile tile at (2, 0) gives way.
		Level(("tile_1x1", 1, 0), ("fragileHolder", 2, 0), ("tile_1x1", 3, 0), ("tile_1x1", 2, -3), ("bone", 1, 1));
		Listen("sfx crumble");
		GameObject fragile = Named("fragileHolder"), bone = Named("bone");
		// First step on: the tile holds.
		SwipeBy(bone, 1);
		Engine.Run(1);
		Assert.Equal(new Vector3(2, 1, 0), At(bone));
		Assert.True(fragile.GetComponent<Collider>().enabled);
		// Off to the right and back: the second separate step crumbles it.
		SwipeBy(bone, 1);
		Engine.Run(0.5f);
		SwipeBy(bone, -1);
		Engine.Run(1);
		Assert.False(fragile.GetComponent<Collider>().enabled);
		Assert.True(fragile.GetComponent<Animation>().IsPlaying("fragileDestroy"));
		Assert.Equal(new[] { "sfx crumble" }, heard);
		// The bone falls to rest on the tile below, at (2, -2).
		Assert.Equal(new Vector3(2, -2, 0), At(bone));
	}

	[Fact]
	public void TeleportMovesTheBlockToTheExitAfterHalfASecond()
	{
		// The bone starts at (0, 1) and stops over the entrance at (2, 1); the exit is at (6, 3),
		// on the tile at (6, 2).
		Level(("tile_1x1", 0, 0), ("tile_1x1", 1, 0), ("teleportIn", 2, 0), ("tile_1x1", 3, 0), ("tile_1x1", 6, 2), ("teleportOut", 6, 3), ("bone", 0, 1));
		Listen("sfx teleport");
		GameObject bone = Named("bone");
		GameObject inEffect = Named("teleportIn").GetComponent<TeleportIn>().teleportWormhole.gameObject;
		GameObject outEffect = Named("teleportOut").GetComponent<TeleportOut>().teleportWormhole.gameObject;
		SwipeBy(bone, 3);
		Engine.Run(0.3f);
		Assert.True(inEffect.activeSelf && outEffect.activeSelf);
		// After 0.3 seconds the effects are on but the block has not moved yet.
		Assert.Equal(1, At(bone).y);
		Engine.Run(0.4f);
		// By 0.7 seconds it has reached the exit.
		Assert.Equal(new Vector3(6, 3, 0), At(bone));
		Assert.Equal(new[] { "sfx teleport" }, heard);
		Engine.Run(2);
		Assert.False(inEffect.activeSelf || outEffect.activeSelf);
	}

	[Fact]
	public void TeleportEntranceIsBlockedWhileTheExitIsOccupied()
	{
		// The bone starts inside the exit, so the skull stopping over the entrance must wait.
		Level(("tile_1x1", 0, 0), ("tile_1x1", 1, 0), ("teleportIn", 2, 0), ("tile_1x1", 3, 0), ("tile_1x1", 6, 2), ("tile_1x1", 7, 2), ("teleportOut", 6, 3), ("bone", 6, 3), ("skull", 0, 1));
		GameObject bone = Named("bone"), skull = Named("skull");
		Engine.Run(0.2f);
		SwipeBy(skull, 2);
		Engine.Run(1);
		Assert.Equal(new Vector3(2, 1, 0), At(skull));
		SwipeBy(bone, 1);
		Engine.Run(1);
		// Moving the bone one right onto the tile at (7, 2) frees the exit, and the waiting skull
		// is sent through.
		Assert.Equal(new Vector3(7, 3, 0), At(bone));
		Assert.Equal(new Vector3(6, 3, 0), At(skull));
	}

	/// <summary>The bomb waits over its holder, the collider a drag starts on; it has no collider of its own.</summary>
	static Bomb MakeBomb()
	{
		GameObject holder = Scenes.Obj("bombHolder");
		holder.transform.position = new Vector3(-2, 1, 0);
		holder.AddComponent<BoxCollider>();
		GameObject go = Scenes.Obj("bombObject", holder);
		Scenes.Animated(go, "bomb", 2.3f);
		Bomb bomb = go.AddComponent<Bomb>();
		bomb.bomb = Scenes.Obj("bomb", go);
		bomb.bomb.AddComponent<MeshRenderer>();
		bomb.xbomb = Scenes.Obj("xbomb", go);
		bomb.xbomb.AddComponent<MeshRenderer>();
		bomb.bombSparks = Scenes.Obj("sparks", go);
		bomb.bombSparks.SetActive(false);
		bomb.counter = Scenes.Obj("counter", go).AddComponent<TextMesh>();
		// Handed to the bomb as a depth; the tests only depend on the drag landing where expected.
		bomb.dragZ = 15;
		return bomb;
	}

	/// <summary>
	/// Converts world cells to screen points through the level's main camera, as the gesture events
	/// take screen positions.
	/// </summary>
	static Vector2 Screen(float x, float y) { return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0)); }

	static void DragBomb(float x, float y)
	{
		// The drag must start on the holder's screen point to pick the bomb.
		IT_Gesture.DraggingStart(new DragInfo(Screen(-2, 1)));
		IT_Gesture.Dragging(new DragInfo(Screen(x, y)));
		// One step lets the bomb move before the double tap, which must land on it.
		Engine.Step();
		IT_Gesture.MultiTap(new Tap(Screen(x, y), 2));
	}

	[Fact]
	public void BombPlacedByDragCountsDownOnADoubleTapAndBlowsAwayItsNeighbours()
	{
		Level(("tile_1x1", 1, 0), ("tile_1x1", 2, 0), ("tile_1x1", 3, 0), ("bone", 1, 1), ("skull", 3, 1));
		Bomb bomb = MakeBomb();
		Listen("sfx bomb");
		// A drag that starts off the holder and a double tap off the bomb leave it be.
		IT_Gesture.DraggingStart(new DragInfo(Screen(4, 3)));
		IT_Gesture.Dragging(new DragInfo(Screen(2, 1)));
		Engine.Step();
		IT_Gesture.MultiTap(new Tap(Screen(0, 2), 2));
		Assert.Equal(new Vector3(-2, 1, 0), At(bomb.gameObject));
		Assert.Empty(heard);
		// The bomb snaps from (2.2, 0.9) to the nearest cell, (2, 1).
		DragBomb(2.2f, 0.9f);
		Assert.Equal(new Vector3(2, 1, 0), At(bomb.gameObject));
		Assert.True(bomb.bomb.GetComponent<Renderer>().enabled && !bomb.xbomb.GetComponent<Renderer>().enabled);
		Assert.Equal("3", bomb.counter.text);
		Assert.True(bomb.bombSparks.activeSelf && bomb.GetComponent<Animation>().IsPlaying("bomb"));
		Assert.Contains("sfx bomb", heard);
		// The count drops one a second: 3, 2, 1, and the blast comes about 2.45 seconds after the
		// tap.
		Engine.Run(1.05f);
		Assert.Equal("2", bomb.counter.text);
		Engine.Run(1);
		Assert.Equal("1", bomb.counter.text);
		Assert.NotNull(Named("bone"));
		Engine.Run(0.4f);
		Assert.Null(Named("bone"));
		Assert.Null(Named("bombObject"));
		// Both neighbours, the bone at (1, 1) and the skull at (3, 1), are gone; only the far coin
		// stays dynamic.
		Assert.Equal(new[] { "coin" }, GameObject.FindGameObjectsWithTag("dynamic").Select(b => b.name));
		Assert.NotNull(Named("explosion(Clone)"));
	}

	[Fact]
	public void BombFuseIsBlockedOverAStaticOrADynamicBlock()
	{
		Level(("tile_1x1", 1, 0), ("tile_1x1", 2, 0), ("bone", 1, 1), ("skull", 2, 1));
		Bomb bomb = MakeBomb();
		// First over the static tile at (1, 0), then over the bone at (1, 1).
		foreach (Vector3 cell in new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0) }) {
			DragBomb(cell.x, cell.y);
			Assert.Equal(cell, At(bomb.gameObject));
			Assert.True(bomb.xbomb.GetComponent<Renderer>().enabled && !bomb.bomb.GetComponent<Renderer>().enabled);
			Engine.Run(3);
			// A blocked bomb shows its cross, never starts counting and keeps its sparks off.
			Assert.True(string.IsNullOrEmpty(bomb.counter.text) && !bomb.bombSparks.activeSelf);
		}
		Assert.NotNull(Named("bombObject"));
		Assert.NotNull(Named("skull"));
	}

	[Fact]
	public void MagnetMovesOneCellWhenFreeAndChecksBelowWhenHoldingABlock()
	{
		// The tile at (4, 3) lies under the cell right of (3, 4); the tile at (0, 4) fills the
		// cell left of (1, 4).
		Level(("magnet", 2, 4), ("tile_1x1", 4, 3), ("tile_1x1", 0, 4));
		GameObject magnet = Named("magnet");
		// A swipe of 3 still moves a free magnet only one cell.
		SwipeBy(magnet, 3);
		Engine.Run(0.3f);
		Assert.Equal(new Vector3(3, 4, 0), At(magnet));
		// Parenting an object under the helper makes the magnet hold a block.
		Scenes.Obj("held block", Named("triggerHelper"));
		Engine.Step();
		// Holding a block, the magnet refuses to move over the tile at (4, 3).
		SwipeBy(magnet, 1.5f);
		Engine.Run(0.3f);
		Assert.Equal(new Vector3(3, 4, 0), At(magnet));
		SwipeBy(magnet, -1.5f);
		Engine.Run(0.3f);
		SwipeBy(magnet, -1.5f);
		Engine.Run(0.3f);
		Assert.Equal(new Vector3(1, 4, 0), At(magnet));
		// Blocked by the tile in the cell at (0, 4).
		SwipeBy(magnet, -1.5f);
		Engine.Run(0.3f);
		Assert.Equal(new Vector3(1, 4, 0), At(magnet));
		MoveMagnet moveMagnet = magnet.GetComponent<MoveMagnet>();
		magnet.SendMessage("OnMagnet");
		Assert.True(moveMagnet.onMagnet);
		magnet.SendMessage("OnMagnetOff");
		Assert.False(moveMagnet.onMagnet);
	}

	[Fact]
	public void CarrierStandsBetweenItsTargetsParentsABlockThatEntersAndReleasesItOnExit()
	{
		Level(("tile_1x1", 1, 0), ("tile_1x1", 2, 0), ("tile_1x1", 3, 0), ("tile_1x1", 4, 0), ("bone", 3, 1), ("tile_1x1", 5, -2));
		GameObject a = Scenes.Obj("targetA"), b = Scenes.Obj("targetB"), carrier = Scenes.Obj("carrier");
		// With targetA at the origin, the carrier stands halfway between, at (1, 1).
		b.transform.position = new Vector3(2, 2, 0);
		Platform platform = carrier.AddComponent<Platform>();
		platform.targetA = a;
		platform.targetB = b;
		Trigger(carrier, Vector3.one);
		carrier.AddComponent<PlatformTrigger>();
		Engine.Step();
		Assert.Equal(new Vector3(1, 1, 0), At(carrier));
		GameObject bone = Named("bone");
		// Moving targetB right by 0.1 per step drags the carrier along at half that pace; past x
		// 5.5 the carrier has reached the bone, which must then ride it.
		while (b.transform.position.x < 9.2f) {
			b.transform.position += new Vector3(0.1f, 0, 0);
			Engine.Step();
			if (b.transform.position.x > 5.5f) Assert.Same(carrier.transform, bone.transform.parent);
		}
		Engine.Run(1);
		Assert.Null(bone.transform.parent);
		// Released past the end of the floor, the bone drops to rest on the tile at (5, -2).
		Assert.Equal(new Vector3(5, -1, 0), At(bone));
	}

	/// <summary>A scene of its own: a camera and the page of buttons, a wide collider that takes the drags.</summary>
	static MouseDragButtons Page()
	{
		GameObject camera = Scenes.Obj("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>();
		GameObject buttons = Scenes.Ui("Buttons", Scenes.Ui("Canvas", null));
		// The collider spans 10000 units so any drag from the origin lands on the page.
		buttons.AddComponent<BoxCollider>().size = new Vector3(10000, 100, 1);
		return buttons.AddComponent<MouseDragButtons>();
	}

	static void Drag(float dx)
	{
		Swipe(Vector3.zero, new Vector3(dx, 0, 0));
		// 1.6 seconds is longer than the tween, and iTween's easing reaches exactly 1 at its end,
		// so the final position is exact.
		Engine.Run(1.6f);
	}

	[Fact]
	public void DragLeftShowsTheNextPageWithITween()
	{
		MouseDragButtons page = Page();
		Drag(-2);
		Assert.Equal(10, page.page);
		// A page step of 10 moves the buttons 720 units, 72 per page unit.
		Assert.Equal(-720, page.transform.localPosition.x, 3);
		Drag(2);
		Assert.Equal(0, page.transform.localPosition.x, 3);
	}

	[Fact]
	public void PageIsClampedTo0To30()
	{
		MouseDragButtons page = Page();
		Drag(2);
		Assert.Equal(0, page.page);
		Assert.Equal(0, page.transform.localPosition.x, 3);
		// Four drags left go 10, 20, 30, then stay at 30; 30 times 72 gives -2160.
		for (int i = 0; i < 4; i++) Drag(-2);
		Assert.Equal(30, page.page);
		Assert.Equal(-2160, page.transform.localPosition.x, 3);
	}
}
