/*
 * Checks SmoothFollow by running it through Host's frame loop. Each test builds the camera with
 * Follow and runs frames with Host.Frame or the Run helper. It then reads back the camera's
 * transform and Camera settings, the labels and buttons OnGUI left in GUI.record, and the private
 * AudioSource fields. Events from the rest of the game are simulated by setting static fields
 * directly, such as grappleHook.grappling, chestAnimation.foundTreasure,
 * skeleton.numSkeletonsKilled and character's stats, and by the Fired and Destroyed PlayerPrefs
 * keys.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// J19 camera follow, J20 intro, J21 map, J22 help, J23 event messages, J24 sound cues.
public class CameraTests : Scene
{
	Transform ship;

	public CameraTests() { ship = At(0, 0, 0, "ship"); }

	/// <summary>
	/// The camera starts at (0, 10, -30) with every reference SmoothFollow uses filled in. Intro
	/// target i sits at x = 100 * (i + 1), so Follow(4) gives 100, 200, 300 and 400. Textures are
	/// named because an image button records its texture's name as its text, which is the text the
	/// map, shipIcon and settings clicks use.
	/// </summary>
	SmoothFollow Follow(int introTargets = 0)
	{
		Transform t = At(0, 10, -30, "camera");
		Put<Camera>(t);
		SmoothFollow f = Put<SmoothFollow>(t);
		f.target = ship;
		f.treasureTarget = At(50, 0, 0, "chest");
		f.mapTarget = At(-50, 0, 0, "mapPiece");
		f.targetsIntro = new Transform[introTargets];
		for (int i = 0; i < introTargets; i++) f.targetsIntro[i] = At(100 * (i + 1), 0, 0, "intro" + i);
		f.zShipLoc = Put<GUITexture>(At(0, 0, 0, "shipLoc"));
		f.mapTex = new Texture2D { name = "map" };
		f.shipTex = new Texture2D { name = "shipIcon" };
		f.settingsTex = new Texture2D { name = "settings" };
		f.cannonballsTex = new Texture2D { name = "balls" };
		f.BackgroundMusic = new AudioClip();
		f.BackgroundMusic2 = new AudioClip();
		f.SonicBoom = new AudioClip();
		f.NearExpl = new AudioClip();
		f.NearExpl2 = new AudioClip();
		return f;
	}

	static AudioSource Source(SmoothFollow f, string name)
	{
		// Reads a private field by reflection. A wrong name makes GetField return null, so
		// GetValue then throws NullReferenceException.
		return (AudioSource)typeof(SmoothFollow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);
	}

	static void Press(float x, float y)
	{
		// The press lasts one frame, but the mouse position stays set after it, which the map drag
		// below depends on.
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButtonDown(0);
		Host.Frame(Dt);
	}

	[Fact]
	public void CameraFollowsBehindAndAboveTheTargetWithDamping()
	{
		SmoothFollow f = Follow();
		Host.Frame(Dt);
		Assert.True(f.transform.position.y > 9);
		Run(10);
		// The camera has settled 10 behind and 4 above the ship. After the ship turns 90 degrees
		// about y its forward is +x, so behind is (-10, 4, 0) and the camera faces +x.
		Near(new Vector3(0, 4, -10), f.transform.position, 0.01f);
		ship.rotation = Quaternion.Euler(0, 90, 0);
		Run(10);
		Near(new Vector3(-10, 4, 0), f.transform.position, 0.01f);
		Assert.True(Vector3.Dot(f.transform.forward, new Vector3(1, 0, 0)) > 0.9f);
	}

	[Fact]
	public void CloseUpsForGrapplingTreasureAndTheSkeletonReward()
	{
		SmoothFollow f = Follow();
		Run(1);
		grappleHook.grappling = 1;
		Host.Frame(Dt);
		Assert.Equal(12, f.distance);
		Assert.Equal(6, f.height);
		grappleHook.grappling = 0;
		chestAnimation.foundTreasure = 2;
		Host.Frame(Dt);
		Assert.Equal(0.4f, f.distance);
		Run(12);
		Assert.Equal(10, f.distance);
		chestAnimation.foundTreasure = 0;
		// Five kills start a close-up at distance 0.25 on the chest at (50, 0, 0), then on the map
		// piece at (-50, 0, 0), before distance returns to 10.
		skeleton.numSkeletonsKilled = 5;
		Run(6);
		Assert.Equal(0.25f, f.distance);
		Assert.True((f.transform.position - f.treasureTarget.position).magnitude < 1);
		Run(3);
		Assert.True((f.transform.position - f.mapTarget.position).magnitude < 1);
		Run(4);
		Assert.Equal(10, f.distance);
	}

	[Fact]
	public void IntroShowsItsTargetsInTurnThenTheTextThenCloses()
	{
		SmoothFollow f = Follow(4);
		Host.Frame(Dt);
		Assert.Equal(1, SmoothFollow.firstIntro);
		Assert.True((f.transform.position - f.targetsIntro[0].position).magnitude < 1);
		Assert.False(Source(f, "backgroundMusic").isPlaying);
		Run(8.1f);
		Assert.Equal(2, SmoothFollow.firstIntro);
		Assert.True((f.transform.position - f.targetsIntro[1].position).magnitude < 1);
		Assert.False(Shown("Find pieces of a map"));
		// A press at (10, 10) moves the intro from stage 2 to stage 3 and shows its first text.
		// Stages 4 and then 0 follow on time, and only after 0 do the music and the settings
		// button appear.
		Press(10, 10);
		Assert.Equal(3, SmoothFollow.firstIntro);
		Assert.True(Shown("Find pieces of a map"));
		Run(4.1f);
		Assert.True(Shown("to treasure.") && Shown("X marks the spot."));
		Run(4.3f);
		Assert.Equal(4, SmoothFollow.firstIntro);
		Run(0.2f);
		Assert.Equal(0, SmoothFollow.firstIntro);
		Host.Frame(Dt);
		Assert.True(Source(f, "backgroundMusic").isPlaying);
		Assert.True(Shown("settings"));
	}

	[Fact]
	public void MapPausesShowsCoversAndLabelsZoomsPansAndCloses()
	{
		SmoothFollow f = Follow();
		ship.position = new Vector3(100, 0, 50);
		f.mapCover = new[] { At(0, 0, 0, "cover") };
		Put<Renderer>(f.mapCover[0]).enabled = false;
		f.descriptions = new[] { "Skull Rock", "Port", "Bay", "Reef" };
		f.textTargets = new[] { At(0, 0, 0), At(100, 0, 80), At(0, 0, 0), At(0, 0, 0) };
		// With one map piece, only the middle two descriptions, Port and Bay, get labels; a second
		// piece adds Skull Rock and Reef.
		character.mapPieces = 1;
		Host.Frame(Dt);
		Click("map");
		Assert.Equal(0.00001f, Time.timeScale);
		Assert.True(f.camera.orthographic);
		Assert.True(f.zShipLoc.enabled);
		Assert.True(f.mapCover[0].renderer.enabled);
		Host.Frame(Dt);
		Near(new Vector3(100, 100, 50), f.transform.position);
		Near(new Vector3(0, -1, 0), f.transform.forward);
		Near(new Vector3(0.5f, 0.5f, 0), f.zShipLoc.transform.position);
		Assert.True(Shown("Map View") && Shown("Port") && Shown("Bay"));
		Assert.False(Shown("Skull Rock") || Shown("Reef"));
		GUIRecord port = GUI.record.Find(r => r.text == "Port");
		// Port at (100, 0, 80) is 30 units north of the camera at (100, 100, 50), which looks
		// straight down with half-height 200. So it lies 30 * (h / 2) / 200 = 30h / 400 pixels
		// above centre. GUI y counts from the top, and the label sits 155 left and 35 up of that
		// point.
		Assert.Equal(Screen.width / 2 - 155, port.rect.x, 1);
		Assert.Equal(Screen.height / 2 - 30 * Screen.height / 400f - 35, port.rect.y, 1);
		character.mapPieces = 2;
		Host.Frame(Dt);
		Assert.True(Shown("Skull Rock") && Shown("Reef"));
		Click("+");
		Assert.Equal(191, f.camera.orthographicSize);
		Click("+");
		Click("-");
		Assert.Equal(191, f.camera.orthographicSize);
		// Dragging 50 pixels right and 20 down moves the camera 11 along -x and 4.4 along +z,
		// which is 0.22 units per pixel against the drag. A huge drag stops 2200 units from (100,
		// 100, 50) on each axis.
		Press(100, 100);
		Input.mousePosition = new Vector3(150, 80, 0);
		Host.Frame(Dt);
		Near(new Vector3(100 - 11, 100, 50 + 4.4f), f.transform.position);
		Input.mousePosition = new Vector3(100000, -100000, 0);
		Host.Frame(Dt);
		Near(new Vector3(100 - 2200, 100, 50 + 2200), f.transform.position, 0.05f);
		Input.SetMouseButtonUp(0);
		Host.Frame(Dt);
		Click("shipIcon");
		Assert.Equal(1, Time.timeScale);
		Assert.False(f.camera.orthographic || f.zShipLoc.enabled || f.mapCover[0].renderer.enabled);
		Host.Frame(Dt);
		// One + step takes the size from 200 to 191 and - undoes a step. The map reopens at 200
		// even though it closed at 191.
		Click("map");
		Click("+");
		Assert.Equal(191, f.camera.orthographicSize);
		Click("-");
		Assert.Equal(200, f.camera.orthographicSize);
		f.zShipLoc = null;
		Click("shipIcon");
		Assert.False(f.camera.orthographic);
	}

	[Fact]
	public void SettingsButtonShowsTheHelpAndPauses()
	{
		Follow();
		Host.Frame(Dt);
		Assert.False(Shown("INSTRUCTIONS"));
		Click("settings");
		Host.Frame(Dt);
		Assert.True(Shown("INSTRUCTIONS"));
		Assert.Equal(20, GUI.record.Find(r => r.text == "Two finger tap :").rect.x - 10);
		Assert.Equal(0.00001f, Time.timeScale);
		Click("settings");
		Host.Frame(Dt);
		Assert.False(Shown("INSTRUCTIONS"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void GrapplingOverboardAndGameOverMessages()
	{
		Follow();
		Host.Frame(Dt);
		grappleHook.grappling = 1;
		Run(3);
		Assert.False(Shown("Grappling Hooks!"));
		Run(0.1f);
		Assert.True(Shown("Grappling Hooks!"));
		character.canGoOverboardTime = 5;
		Host.Frame(Dt);
		Assert.True(Shown("Fallen overboard!") && Shown("Climb ladder."));
		character.health = 0;
		Host.Frame(Dt);
		Assert.False(Shown("Fallen overboard!"));
		Assert.True(Shown("Health failed!"));
		Click("Game over. Restart?");
		Assert.Equal("Ship Game Dock", Application.loadedLevelName);
	}

	[Fact]
	public void TreasureMessagesAndTheWinRestartClearsEverything()
	{
		SmoothFollow f = Follow();
		chestAnimation.foundTreasure = 1;
		Run(5.9f);
		Assert.True(Shown("Empty Treasure Chest."));
		Run(0.2f);
		Assert.False(Shown("Empty Treasure Chest."));
		chestAnimation.foundTreasure = 2;
		Run(7.9f);
		Assert.True(Shown("Treasure Found!"));
		Assert.False(Shown("Congratulations, you win!"));
		Run(0.2f);
		Assert.True(Shown("Congratulations, you win!"));
		Assert.True(Source(f, "backgroundMusic2").isPlaying);
		PlayerPrefs.SetInt("Gold", 9000);
		character.gold = 9000;
		character.cannon = character.cannonBalls = character.weapons = character.mapPieces = 7;
		character.health = 50;
		// Restart clears the saved Gold pref and puts character's stats back to 300 gold, 2
		// cannon, 20 balls, no weapons or map pieces and 100 health.
		Click("Restart?");
		Assert.Equal("Ship Game Dock", Application.loadedLevelName);
		Assert.False(PlayerPrefs.HasKey("Gold"));
		Assert.Equal(new[] { 300, 2, 20, 0, 0, 100 }, new[] { character.gold, character.cannon, character.cannonBalls, character.weapons, character.mapPieces, character.health });
	}

	[Fact]
	public void AllSkeletonsKilledPaysOnceOpensTheRewardAndSailsOn()
	{
		Follow();
		Host.Frame(Dt);
		// Gold reads 2500 and map pieces 1 on the very next frame. Both are unchanged after the
		// level change, so the reward is paid once.
		skeleton.numSkeletonsKilled = 5;
		Host.Frame(Dt);
		Assert.True(Shown("All zombie skeletons killed!"));
		Assert.Equal(2500, character.gold);
		Assert.Equal(1, character.mapPieces);
		Run(5.1f);
		Assert.Equal(1, chestAnimation2.timeToOpen);
		Assert.True(Shown("Small treasure found!"));
		Run(3);
		Assert.True(Shown("Piece of map found!"));
		Assert.False(Shown("All zombie skeletons killed!"));
		Run(6);
		Assert.Equal("Ship Game Standalone", Application.loadedLevelName);
		Assert.Equal(0, skeleton.numSkeletonsKilled);
		Assert.Equal(2500, character.gold);
		Assert.Equal(1, character.mapPieces);
	}

	[Fact]
	public void FiredTakesACannonballAndBoomsAndDestroyedExplodes()
	{
		SmoothFollow f = Follow();
		Host.Frame(Dt);
		Assert.True(Shown(" 20"));
		// Fired acts as a one-shot signal: one frame takes a ball, saves the new count as
		// CannonBalls, sets Fired back to 0 and plays the boom.
		PlayerPrefs.SetInt("Fired", 1);
		Host.Frame(Dt);
		Assert.Equal(19, character.cannonBalls);
		Assert.Equal(19, PlayerPrefs.GetInt("CannonBalls"));
		Assert.Equal(0, PlayerPrefs.GetInt("Fired"));
		Assert.True(Source(f, "sonicBoom").isPlaying);
		Assert.True(Shown(" 19"));
		// Destroyed chooses the explosion, 2 for nearExpl2 and 1 for nearExpl, and is set back to
		// 0 once handled.
		PlayerPrefs.SetInt("Destroyed", 2);
		Host.Frame(Dt);
		Assert.True(Source(f, "nearExpl2").isPlaying);
		Assert.False(Source(f, "nearExpl").isPlaying);
		PlayerPrefs.SetInt("Destroyed", 1);
		Host.Frame(Dt);
		Assert.True(Source(f, "nearExpl").isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("Destroyed"));
	}
}
