/*
 * Checks the character's HUD, mouse and touch control, attacks and ladder, along with the merchant
 * shop, the town and island travel buttons and the floating climb label. Tests build objects with
 * Player and Shop, press or drag through Input, and run frames. They read the results from
 * GUI.record, PlayerPrefs and the shared statics of character, match and townJS.
 */
using UnityEngine;
using Xunit;

// J11 inventory and HUD, J12 player control, J13 ladder, J14 merchant shop, J15 set sail,
// J16 explore town, J17 explore island, J18 floating label.
public class PlayerTests : Scene
{
	/// <summary>
	/// Zeroing SmoothFollow.firstIntro lets the HUD draw from the first frame; while it is 1,
	/// nothing is drawn. The weapon tip and hips are parented so they move with the player.
	/// </summary>
	character Player()
	{
		SmoothFollow.firstIntro = 0;
		Transform t = At(0, 0, 0, "player");
		Put<Animation>(t);
		character c = Put<character>(t);
		c.weaponTip = At(0, 1, 0.5f, "tip");
		c.weaponTip.parent = t;
		c.climberHips = At(0, 1, 0, "hips");
		c.climberHips.parent = t;
		c.hearts = new GUITexture[5];
		for (int i = 0; i < 5; i++) c.hearts[i] = Put<GUITexture>(At(0, 0, 0, "heart"));
		return c;
	}

	/// <summary>
	/// The press and the move land in separate frames, so the press registers before the drag. The
	/// button is left down afterwards.
	/// </summary>
	static void Drag(float fromY, float toY)
	{
		Input.mousePosition = new Vector3(100, fromY, 0);
		Input.SetMouseButtonDown(0);
		Host.Frame(Dt);
		Input.mousePosition = new Vector3(100, toY, 0);
		Host.Frame(Dt);
	}

	[Fact]
	public void HudShowsTheSavedInventoryAndOneHeart()
	{
		PlayerPrefs.SetInt("Gold", 1234);
		PlayerPrefs.SetInt("Weapons", 2);
		PlayerPrefs.SetInt("Cannons", 3);
		PlayerPrefs.SetInt("CannonBalls", 40);
		PlayerPrefs.SetInt("MapPieces", 1);
		character c = Player();
		character.health = 60;
		Host.Frame(Dt);
		// The first frame loads the saved counts and resets health to 100, despite the 60 set
		// before it.
		Assert.Equal(100, character.health);
		Assert.Equal(1, character.mapPieces);
		foreach (string count in new[] { "1234", "2", "3", "40" }) Assert.True(Shown(count));
		Assert.Equal(530, GUI.record.Find(r => r.text == "2").rect.x);
		// At health 60 only the third heart shows, and at 5 none do. On the 480-wide screen the
		// Weapons count moves from x 530 to 435.
		character.health = 60;
		Host.Frame(Dt);
		for (int i = 0; i < 5; i++) Assert.Equal(i == 2, c.hearts[i].enabled);
		Screen.SetResolution(480, 320, true);
		character.health = 5;
		Host.Frame(Dt);
		Assert.Equal(435, GUI.record.Find(r => r.text == "2").rect.x);
		foreach (GUITexture heart in c.hearts) Assert.False(heart.enabled);
	}

	[Fact]
	public void HudWaitsForTheIntroAndOverboardCostsOneHealthASecond()
	{
		character c = Player();
		SmoothFollow.firstIntro = 1;
		Host.Frame(Dt);
		Assert.Empty(GUI.record);
		SmoothFollow.firstIntro = 0;
		c.canGoOverboard = 1;
		// A floor at negative infinity lets the controller fall. Health then drops by one at once
		// and by one per second after that: 99 at 0.1 s and 97 at about 3 s.
		c.GetComponent<CharacterController>().floor = float.NegativeInfinity;
		Run(0.1f);
		Assert.Equal(99, character.health);
		Run(2.95f);
		Assert.Equal(97, character.health);
		Assert.True(character.canGoOverboardTime > 0);
	}

	[Fact]
	public void DragWalksAndTurnsTheCharacterAndSetsTheSharedAnimation()
	{
		character c = Player();
		Host.Frame(Dt);
		Assert.Equal(0, match.useOwnAnimation);
		Assert.Equal("waitingforbattle", Playing(c));
		// Speed follows upward drag: 50 pixels gives speed 2 and walk, 75 gives speed 3 and run. A
		// drag of 50 pixels right turns the character 10°, and match.useOwnAnimationStr carries
		// the clip name.
		Drag(100, 150);
		Assert.Equal(2, c.speed, 3);
		Assert.Equal(1, match.useOwnAnimation);
		Assert.Equal("walk", match.useOwnAnimationStr);
		Input.mousePosition = new Vector3(150, 175, 0);
		Host.Frame(Dt);
		Assert.Equal(3, c.speed, 3);
		Assert.Equal("run", match.useOwnAnimationStr);
		Assert.Equal("run", Playing(c));
		Assert.Equal(10, c.transform.eulerAngles.y, 2);
		Input.SetMouseButtonUp(0);
		Run(1);
		Assert.True(c.transform.position.magnitude > 0.5f);
		Assert.True(c.transform.position.x > 0.05f);
	}

	[Fact]
	public void SwingHitsASkeletonWithin04AndAZombieWithin05()
	{
		character c = Player();
		// The weapon tip sits at (0, 1, 0.5). The skeleton is 0.3 from it sideways and the zombie
		// 0.45, each within its range of 0.4 or 0.5. Moved out to 0.45, the skeleton takes no
		// second hit. Disabling the zombie keeps it in place.
		skeleton s = Put<skeleton>(At(0.3f, 0, 0.5f, "skeleton"));
		Put<Animation>(s.transform);
		s.myHips = s.weaponTip = s.transform;
		s.target = At(50, 0, 50);
		s.playerId = 1;
		zombie z = Put<zombie>(At(-0.45f, 0, 0.5f, "zombie"));
		c.targets = new[] { s.transform, z.transform };
		z.enabled = false;
		Input.SetMouseButtonUp(1);
		Host.Frame(Dt);
		Assert.Equal("attack", Playing(c));
		Assert.Equal(0, match.useOwnAnimation);
		Host.Frame(Dt);
		Assert.Equal(1, s.damage);
		Assert.Equal(1, z.gotHit);
		s.transform.position = new Vector3(0.45f, 0, 0.5f);
		z.gotHit = 0;
		Run(2.1f);
		Input.SetMouseButtonUp(1);
		Run(0.1f);
		Assert.Equal(1, s.damage);
		// Two middle-button releases about 1.1 s apart make the character jump.
		Input.SetMouseButtonUp(2);
		Run(1.1f);
		Input.SetMouseButtonUp(2);
		Host.Frame(Dt);
		Assert.Equal("jump", Playing(c));
	}

	[Fact]
	public void InputStopsAfterFiveSkeletonKillsAndPhonesSteerByTouch()
	{
		character c = Player();
		// With five skeleton kills, input is blocked and the drag leaves speed at 0.
		skeleton.numSkeletonsKilled = 5;
		Drag(100, 150);
		Assert.Equal(0, c.speed);
		skeleton.numSkeletonsKilled = 0;
		Application.platform = RuntimePlatform.Android;
		// On Android, a touch delta of 50 right and 25 up gives speed 1 and 10°. A later mouse
		// drag leaves speed at 1.
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(50, 25) });
		Host.Frame(Dt);
		Assert.Equal(1, c.speed, 3);
		Assert.Equal(10, c.transform.eulerAngles.y, 2);
		Drag(100, 150);
		Assert.Equal(1, c.speed, 2);
	}

	[Fact]
	public void LadderClimbsFor27SecondsIgnoringInputThenRestsFor5()
	{
		character c = Player();
		Transform ladder = At(0, 0, 0.1f, "ladder");
		ladder.rotation = Quaternion.Euler(-90, 0, 0);
		c.ladders = new[] { ladder };
		// Two frames start a climb at time 0 with the shared ladder clip. During the climb the
		// drag is ignored and the hips are pinned back to (0, 1, 0). Back on the ladder at about
		// 4.7 s, ladderTime is still 0, so no new climb has started; by 5.7 s one has.
		Host.Frame(Dt, 2);
		Assert.Equal(0, c.ladderTime);
		Assert.Equal("ladder", match.useOwnAnimationStr);
		c.climberHips.localPosition = new Vector3(0, 3, 0);
		Drag(100, 200);
		Assert.Equal(0, c.speed);
		Near(new Vector3(0, 1, 0), c.climberHips.localPosition);
		Run(2.6f);
		Assert.True(c.transform.position.y > 0.4f);
		Near(Vector3.forward, c.transform.forward);
		c.transform.position = new Vector3(0, 0, 0.1f);
		Run(2);
		Assert.True(c.ladderTime < Time.time - 4);
		Run(1);
		Assert.True(c.ladderTime > Time.time - 1);
	}

	/// <summary>
	/// Items sit in a row 0.6 apart at z 1, except Pike, which is moved to (0, 0, 4) and is never
	/// labelled.
	/// </summary>
	Merchant0 Shop(character c)
	{
		Put<Camera>(At(0, 1, -5, "camera"));
		Merchant0 m = Put<Merchant0>(At(0, 0, 0, "merchant"));
		m.player = c.transform;
		m.textTarget = At(-2, 2, 3);
		m.textTarget2 = At(2, 2, 3);
		m.textTarget3 = At(-1, 0, 3);
		m.textTarget4 = At(1, 0, 3);
		m.descriptions = new[] { "Sword", "Axe", "Pike", "Club", "Knife", "Balls", "Cannon" };
		m.prices = new float[] { 200, 500, 1, 1, 1, 40, 60 };
		m.widths = new float[] { 100, 100, 100, 100, 100, 100, 100 };
		m.purchased = new int[7];
		m.textTargets = new Transform[7];
		for (int i = 0; i < 7; i++) m.textTargets[i] = At(0.6f * (i - 3), 0.5f, 1, "item" + i);
		m.textTargets[2].position = new Vector3(0, 0, 4);
		return m;
	}

	[Fact]
	public void ShopSellsItemsInReachAndTheyFlyToThePlayer()
	{
		character c = Player();
		Merchant0 m = Shop(c);
		Host.Frame(Dt);
		Assert.True(Shown("Sword") && Shown("200") && Shown("Touch prices to buy."));
		Assert.False(Shown("Pike"));
		// Gold starts at 300. The Axe at 500 is refused; the Sword takes gold to 100 and saves
		// Gold and Weapons; Balls take it to 60 and Cannon to 0, with Cannons saved as 3.
		Click("500");
		Assert.Equal(300, character.gold);
		Assert.Equal(0, m.purchased[1]);
		Click("200");
		Assert.Equal(100, character.gold);
		Assert.Equal(1, character.weapons);
		Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(1, PlayerPrefs.GetInt("Weapons"));
		Click("40");
		Assert.Equal(40, character.cannonBalls);
		Assert.Equal(1, character.weapons);
		Click("60");
		Assert.Equal(3, character.cannon);
		Assert.Equal(3, PlayerPrefs.GetInt("Cannons"));
		Assert.Equal(0, character.gold);
		// Two seconds on, the sold Sword's target sits at y -10000, while the Balls target stays
		// in its row slot.
		Run(2);
		Assert.Equal(-10000, m.textTargets[0].position.y);
		Near(new Vector3(1.2f, 0.5f, 1), m.textTargets[5].position);
	}

	[Fact]
	public void ShopHintsFollowTimeAndWeapons()
	{
		Shop(Player());
		// The buy-weapons hint appears by 18 s. Owning a weapon swaps in the set-sail hint, which
		// is gone 12 s later.
		Run(18.1f);
		Assert.True(Shown("I need to buy weapons."));
		Assert.False(Shown("I need to set sail."));
		character.weapons = 1;
		Host.Frame(Dt);
		Assert.True(Shown("I need to set sail."));
		Run(12);
		Assert.False(Shown("I need to set sail."));
	}

	[Fact]
	public void HoistingAndRaisingAnchorSetsSail()
	{
		Shop(Player());
		Host.Frame(Dt);
		Assert.True(Shown("Choose your weapons.") && Shown("Arm your ship."));
		// Sailing takes two clicks. Hoisting hides its button without loading a level, and Raise
		// Anchor then loads the level.
		Click("Hoist the Main Sail.");
		Host.Frame(Dt);
		Assert.Null(Application.loadedLevelName);
		Assert.False(Shown("Hoist the Main Sail."));
		Click("Raise Anchor.");
		Assert.Equal("Ship Game Standalone", Application.loadedLevelName);
	}

	[Fact]
	public void SailButtonsNeedTheCameraWithin9AndWait4SecondsAfterDocking()
	{
		// prevShipDock 1 places the player at the dock. The sail buttons stay hidden for 4 s and
		// need the camera within 9 of the player. From (0, 1, -5) the distance to (3, 0, 3) is
		// about 8.6; from (0, 1, -7) it is about 10.5.
		townJS.prevShipDock = 1;
		character c = Player();
		Merchant0 m = Shop(c);
		m.playerXform = c.transform;
		m.shipDock = At(3, 0, 3, "dock");
		Run(3.9f);
		Near(new Vector3(3, 0, 3), c.transform.position);
		Assert.False(Shown("Hoist the Main Sail.") || Shown("Raise Anchor."));
		Run(0.2f);
		Assert.True(Shown("Hoist the Main Sail.") && Shown("Raise Anchor."));
		Camera.main.transform.position = new Vector3(0, 1, -7);
		Host.Frame(Dt);
		Assert.False(Shown("Hoist the Main Sail.") || Shown("Raise Anchor."));
	}

	[Fact]
	public void ExploreTownShowsWithin8AndSavesTheShipPose()
	{
		townJS town = Put<townJS>(At(0, 0, 0));
		town.anchor = At(0, 0, 0, "anchor");
		town.ship = At(9, 0, 0, "ship");
		town.ship.rotation = Quaternion.Euler(0, 30, 0);
		Host.Frame(Dt);
		// The ship must be within 8 of the anchor: at 9 there is no button, at 7 there is one.
		// Clicking it saves the ship's position and rotation.
		Assert.False(Shown("Explore Town"));
		town.ship.position = new Vector3(7, 0, 0);
		Host.Frame(Dt);
		Click("Explore Town");
		Assert.Equal("Ship Game Dock", Application.loadedLevelName);
		Assert.Equal(1, townJS.prevShipDock);
		Near(new Vector3(7, 0, 0), townJS.prevShipPosition);
		Near(town.ship.rotation, townJS.prevShipRotation);
	}

	[Fact]
	public void ExploreIslandRestoresTheShipAndNeedsShallowWaterWithin40()
	{
		townJS.prevShipDock = 1;
		townJS.prevShipPosition = new Vector3(30, 0, 0);
		townJS.prevShipRotation = Quaternion.identity;
		townZI island = Put<townZI>(At(0, 0, 0));
		island.ship = At(0, 0, 0, "ship");
		island.player = At(0, 0, 0, "player");
		island.zanchor = At(0, 5, 0.5f, "zanchor");
		Host.Frame(Dt);
		// The saved ship pose is restored at x 30, with the player placed on the ship facing -x.
		// The island button needs both the ShallowWater pref and the ship within 40: at 41 it is
		// hidden, at 39 it shows.
		Near(new Vector3(30, 2, 0.5f), island.player.position);
		Near(new Vector3(-1, 0, 0), island.player.forward);
		Assert.False(Shown("Explore Island."));
		PlayerPrefs.SetInt("ShallowWater", 1);
		island.ship.position = new Vector3(41, 0, 0);
		Host.Frame(Dt);
		Assert.False(Shown("Explore Island."));
		island.ship.position = new Vector3(39, 0, 0);
		Host.Frame(Dt);
		Click("Explore Island.");
		Assert.Equal("Ship Game Zombie", Application.loadedLevelName);
		Near(new Vector3(39, 0, 0), townJS.prevShipPosition);
	}

	[Fact]
	public void FloatingLabelFadesInOnScreenAndOutFarOrBehind()
	{
		Put<Camera>(At(0, 0, 0, "camera"));
		climbTarget label = Put<climbTarget>(At(0, 0, 10));
		Host.Frame(Dt);
		// The label starts at alpha 0.2 and draws "climb" offset by (-27, -12) from the target's
		// screen point. At 70 units away it fades out within 0.8 s. Behind the camera it hides at
		// once, with alpha still above 0.9.
		Assert.Equal(0.2f, label.mAlpha, 3);
		Run(1);
		GUIRecord r = GUI.record.Find(e => e.text == "climb");
		Assert.Equal(Screen.width / 2 - 27, r.rect.x, 1);
		Assert.Equal(Screen.height / 2 - 12, r.rect.y, 1);
		label.transform.position = new Vector3(0, 0, 70);
		Run(0.4f);
		Assert.True(Shown("climb"));
		Run(0.4f);
		Assert.False(Shown("climb"));
		label.transform.position = new Vector3(0, 0, 10);
		Run(1);
		label.transform.position = new Vector3(0, 0, -10);
		Host.Frame(Dt);
		Assert.False(Shown("climb"));
		Assert.True(label.mAlpha > 0.9f);
	}
}
