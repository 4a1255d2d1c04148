/*
 * Drives the dino component through whole frames. Helpers build the dinos, and each test then sets
 * inputs, targets or the shared dino statics, advances time with Host.Frame or Run, and checks
 * fields, clips, GUI textures and statics. Statics such as gPlayerEnergy, gEat, gDied, gThumbWheel
 * and gRunAway are shared by every dino in a test. The Scene constructor restores them, so a test
 * may set them freely between frames.
 */
using UnityEngine;
using Xunit;

// J25 player dinosaur, J26 pack hunter, J27 solo hunter, J28 herd animal, J29 GUI aids.
public class DinoTests : Scene
{
	/// <summary>
	/// Each dino gets a looping Animation, so Playing can report its clip, plus the two steering
	/// GUITextures. The attacker argument goes to amAttacker, and the hunter tests pass 1.
	/// </summary>
	dino Dino(int id, float x, float z, int attacker = 0)
	{
		Transform t = At(x, 0, z, "dino" + id);
		Put<Animation>(t).wrapMode = WrapMode.Loop;
		dino d = Put<dino>(t);
		d.playerId = id;
		d.amAttacker = attacker;
		d.steerTexGui = Put<GUITexture>(At(0, 0, 0, "steer"));
		d.steerTexGui2 = Put<GUITexture>(At(0, 0, 0, "steer2"));
		return d;
	}

	static bool Died(int id) { return System.Convert.ToBoolean(dino.gDied[id]); }

	/// <summary>
	/// A drag of +50, +50 pixels is expected to give speed 2 and a heading of 10°. Energy falls at
	/// 0.03 per second of game time, to about 99.7 at ten seconds. An eat request (gEat 1)
	/// completes in one frame and takes energy from 95 to 100.
	/// </summary>
	[Fact]
	public void PlayerDragsToRunAndTurnDrainsEnergyAndEats()
	{
		dino.gThumbWheel = 1;
		dino d = Dino(0, 0, 0);
		Host.Frame(Dt);
		Input.mousePosition = new Vector3(100, 100, 0);
		Input.SetMouseButtonDown(0);
		Host.Frame(Dt);
		Input.mousePosition = new Vector3(150, 150, 0);
		Host.Frame(Dt);
		Assert.Equal(2, d.speed, 3);
		Assert.Equal(10, d.transform.eulerAngles.y, 2);
		Input.SetMouseButtonUp(0);
		Run(10);
		Assert.True(d.transform.position.magnitude > 14);
		Assert.Equal("walk", Playing(d));
		Assert.Equal(100 - 0.03f * Time.time, dino.gPlayerEnergy, 2);
		dino.gPlayerEnergy = 95;
		dino.gEat = 1;
		Host.Frame(Dt);
		Assert.Equal(2, dino.gEat);
		Assert.Equal(100, dino.gPlayerEnergy, 2);
	}

	/// <summary>
	/// The dino faces +z, so the attacker is in front of it at z 10 and behind it at z -10. Only
	/// the position behind sets gDied, and the die clip and zero energy follow a frame later.
	/// </summary>
	[Fact]
	public void PlayerDiesOnlyWhenAnAttackerIsBehindIt()
	{
		dino d = Dino(0, 0, 0);
		Transform rex = At(0, 0, 10, "rex");
		d.attackerXform = new[] { rex };
		Run(1);
		Assert.Equal(0, d.died);
		rex.position = new Vector3(0, 0, -10);
		Host.Frame(Dt);
		Assert.True(Died(0));
		Host.Frame(Dt);
		Assert.Equal("die", Playing(d));
		Assert.Equal(0, dino.gPlayerEnergy);
	}

	/// <summary>
	/// Eating waits on gDied[1], the slot of the carcass in prey[1]. The request stays at 1 until
	/// that slot is set, then completes within three frames and adds 10 energy (50 to 60).
	/// Near-zero energy sets died and gPlayerEnergyCaused within 0.1 s, while timeScale only
	/// reaches 0 about 1.2 s later.
	/// </summary>
	[Fact]
	public void HunterPlayerEatsDeadPreyOncePerRequestAndStarvesOnce()
	{
		dino d = Dino(0, 0, 0, 1);
		Transform carcass = At(0, 0, 20, "carcass");
		d.prey = new[] { null, carcass };
		Host.Frame(Dt);
		Assert.Equal(1, dino.gHintsStart);
		dino.gPlayerEnergy = 50;
		dino.gEat = 1;
		Host.Frame(Dt);
		Assert.Equal(1, dino.gEat);
		dino.gDied[1] = 1;
		Host.Frame(Dt, 3);
		Assert.Equal(2, dino.gEat);
		Assert.Equal(60, dino.gPlayerEnergy, 2);
		carcass.position = new Vector3(0, 0, 200);
		Host.Frame(Dt);
		Assert.Equal(0, dino.gHintsStart);
		dino.gPlayerEnergy = 0.0011f;
		Run(0.1f);
		Assert.Equal(1, d.died);
		Assert.Equal(1, dino.gPlayerEnergyCaused);
		Assert.Equal(1, Time.timeScale);
		Run(1.2f);
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void EachInputModeSteersThePlayer()
	{
		dino d = Dino(0, 0, 0);
		Input.SetAxis("Vertical", 1);
		Input.SetAxis("Horizontal", -1);
		Run(1);
		Assert.Equal(2.5f, d.speed, 2);
		Assert.True(d.transform.eulerAngles.y > 1 && d.transform.eulerAngles.y < 180);
		Input.SetAxis("Vertical", 0);
		Input.SetAxis("Horizontal", 0);
		Application.platform = RuntimePlatform.IPhonePlayer;
		Input.acceleration = new Vector3(0, 0.5f, -0.5f);
		float heading = d.transform.eulerAngles.y;
		Run(1);
		Assert.True(d.tilt2 > 80);
		Assert.True(d.transform.eulerAngles.y > heading + 5);
		dino.gThumbWheel = 1;
		// Zeroing speed and throttle lets the touch frame be judged alone. A touch move of -50,
		// +100 gives speed 4 and -10°, where the mouse's +50, +50 gave speed 2 and +10°. In both
		// cases speed grows with upward travel and heading with sideways travel.
		d.speed = d.throttle = 0;
		Input.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(100, 100) });
		Host.Frame(Dt);
		Input.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(50, 200) });
		heading = d.transform.eulerAngles.y;
		Host.Frame(Dt);
		Assert.Equal(4, d.speed, 2);
		Assert.Equal(heading - 10, d.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void PackHunterTrailsItsLeaderCirclesPreyThenChargesAndBacksOff()
	{
		Dino(0, 5000, 0);
		Transform leader = At(0, 0, 0, "leader"), prey = At(0, 0, 500, "prey");
		dino h = Dino(5, 30, 0, 1);
		h.leadDino = leader;
		h.prey = new[] { prey };
		Run(1);
		Assert.True(h.transform.position.x < 25);
		Assert.Equal("run", Playing(h));
		// With prey 90 ahead the hunter circles, moving over five times as far sideways as
		// forward. After 14.5 s, a single frame's step points straight at the prey.
		prey.position = h.transform.position + new Vector3(0, 0, 90);
		Host.Frame(Dt);
		Vector3 start = h.transform.position;
		Run(1);
		Vector3 step = h.transform.position - start;
		Assert.True(Mathf.Abs(step.x) > 5 * Mathf.Abs(step.z));
		prey.position = h.transform.position + new Vector3(0, 0, 90);
		Run(14.5f);
		start = h.transform.position;
		Host.Frame(Dt);
		Assert.True(Vector3.Dot((h.transform.position - start).normalized, (prey.position - start).normalized) > 0.99f);
		// With prey 15 ahead, runAwayAttacker stays 0 for 13.5 s and turns 1 within the next
		// second. The hunter then opens a gap of over 20 units in 2 s, and the flag clears within
		// 5 s.
		prey.position = h.transform.position + new Vector3(0, 0, 15);
		Run(13.5f);
		Assert.Equal(0, h.runAwayAttacker);
		Run(1);
		Assert.Equal(1, h.runAwayAttacker);
		Run(2);
		Assert.True((prey.position - h.transform.position).magnitude > 20);
		Run(5);
		Assert.Equal(0, h.runAwayAttacker);
	}

	/// <summary>
	/// The solo hunter ignores prey 200 away (preyTargetCurrent -1) while it heads for the cover at
	/// z 60, and reaches the cover by 8 s. It then takes prey placed 80 away and, within 14 s,
	/// bites and eats it from under 12 units.
	/// </summary>
	[Fact]
	public void SoloHunterHeadsForCoverTakesPreyUnder90AndEatsWithin12()
	{
		Dino(0, 5000, 0);
		dino h = Dino(6, 0, 0, 1);
		h.hidingPlaces = new[] { At(0, 0, 60, "cover") };
		Transform prey = At(200, 0, 0, "prey");
		h.prey = new[] { prey };
		Run(5);
		Assert.True(h.transform.position.z > 20);
		Assert.Equal(-1, h.preyTargetCurrent);
		Run(3);
		Assert.Equal(1, h.hidingLoc);
		prey.position = h.transform.position + new Vector3(80, 0, 0);
		Host.Frame(Dt);
		Assert.Equal(0, h.preyTargetCurrent);
		Assert.Equal("run", Playing(h));
		Run(14);
		Assert.Equal("bite", Playing(h));
		Assert.Equal(1, h.eating);
		Assert.True((prey.position - h.transform.position).magnitude < 12);
		Run(9.5f);
		Assert.Equal(1, h.runAwayAttacker);
	}

	dino Herd(int id)
	{
		Dino(0, 5000, 0);
		return Dino(id, 0, 0);
	}

	[Fact]
	public void HerdWalksItsPathFacesAnAttackerAndFlees()
	{
		// path is two null slots beside the scene objects p0 and p1. The herd is still expected to
		// reach pathIdx 1 in 2 s and to face -z, toward p1, 4 s later.
		At(0, 0, 20, "p0");
		At(0, 0, -50, "p1");
		dino h = Herd(2);
		h.path = new Transform[2];
		Run(2);
		Assert.Equal(1, h.pathIdx);
		Assert.Equal("walk", Playing(h));
		Run(4);
		Assert.True(h.transform.forward.z < -0.9f);
		Transform rex = At(100, 0, h.transform.position.z, "rex");
		h.attackerXform = new Transform[8];
		h.attackerXform[7] = rex;
		// While gHiding[7] is set, the attacker in slot 7 is ignored. Once it is cleared, the herd
		// stops within 4 s and faces the attacker along +x.
		dino.gHiding[7] = 1;
		Host.Frame(Dt);
		Assert.Equal(0, h.beingAttacked);
		dino.gHiding[7] = 0;
		Run(4);
		Assert.Equal(1, h.beingAttacked);
		Assert.Equal(0, h.speed);
		Assert.True(h.transform.forward.x > 0.9f);
		// Setting isPara, and separately setting gRunAway, makes the herd flee along -x at over 4
		// units a second without dying.
		h.isPara = 1;
		float x = h.transform.position.x;
		Run(1);
		Assert.True(h.transform.position.x < x - 4);
		Assert.True(h.transform.forward.x < -0.9f);
		dino.gRunAway = 1;
		x = h.transform.position.x;
		Run(1);
		Assert.True(h.transform.position.x < x - 4);
		Assert.Equal(0, h.died);
	}

	[Fact]
	public void HerdDiesCaughtFromBehindAndPlaysDieThenDief()
	{
		dino h = Herd(2);
		Transform rex = At(0, 0, 40, "rex");
		h.attackerXform = new[] { null, null, null, rex };
		Host.Frame(Dt);
		Assert.Equal(0, h.died);
		// Placed 11 units straight behind the herd's forward, the attacker kills it within one
		// frame, where from z 40 in front it did not. The die clip gives way to dief after 1.1 s.
		rex.position = h.transform.position - 11 * h.transform.forward;
		Host.Frame(Dt);
		Assert.True(Died(2));
		Assert.Equal(1, dino.gRunAway);
		Assert.Equal("die", Playing(h));
		Run(1.1f);
		Assert.Equal("dief", Playing(h));
		Run(6);
		Assert.Equal(0, dino.gRunAway);
	}

	[Fact]
	public void HerdTakesTheNearerFormationPointAndLocksIn()
	{
		dino h = Herd(2);
		h.attackerXform = new[] { null, null, null, At(0, 0, 120, "rex") };
		// f0 is 20 away and f1 is 40 away, so the herd should run to the nearer f0, lock in within
		// 1.1 of it by 9 s, and idle.
		h.defenderXformTarget = new[] { At(0, 0, -20, "f0"), At(0, 0, 40, "f1") };
		Run(1);
		Assert.Equal(1, h.beingAttacked);
		Assert.True(h.speed > 2.1f);
		Run(8);
		Assert.True(h.lockedInFormation);
		Assert.True((h.transform.position - h.defenderXformTarget[0].position).magnitude < 1.1f);
		Assert.Equal("idle", Playing(h));
	}

	/// <summary>
	/// Sets gPlayerId to id, keeps dino 0 far off, and gives the GUI player three hidden 100×50
	/// thought bubbles and a hiding bubble with the same inset.
	/// </summary>
	dino GuiPlayer(int id, int attacker = 0)
	{
		dino.gPlayerId = id;
		Dino(0, 5000, 0);
		dino d = Dino(id, 0, 0, attacker);
		d.thoughtBubbles = new GUITexture[3];
		for (int i = 0; i < 3; i++) {
			d.thoughtBubbles[i] = Put<GUITexture>(At(0, 0, 0, "bubble" + i));
			d.thoughtBubbles[i].pixelInset = new Rect(10, 10, 100, 50);
			d.thoughtBubbles[i].enabled = false;
		}
		d.thoughtBubblesHiding = Put<GUITexture>(At(0, 0, 0, "hidingBubble"));
		d.thoughtBubblesHiding.pixelInset = new Rect(10, 10, 100, 50);
		return d;
	}

	/// <summary>
	/// With the thumb wheel on, steerTexGui shows at alpha 0.4 and hides after about 10 s. With the
	/// thumb wheel off, steerTexGui2 shows instead.
	/// </summary>
	[Fact]
	public void SteeringAidFadesInAndHidesAfter10Seconds()
	{
		dino d = GuiPlayer(2);
		dino.gThumbWheel = 1;
		Run(9);
		Assert.True(d.steerTexGui.enabled);
		Assert.Equal(0.4f, d.steerTexGui.color.a, 3);
		Assert.False(d.steerTexGui2.enabled);
		Run(1.1f);
		Assert.False(d.steerTexGui.enabled);
		dino.gThumbWheel = 0;
		Run(1);
		Assert.True(d.steerTexGui2.enabled);
		Assert.False(d.steerTexGui.enabled);
	}

	/// <summary>
	/// The bubbles take turns in their slots: slot 0 shows by 23 s, slot 1 by 34 s with slot 0
	/// hidden, and slot 2 by 45 s.
	/// </summary>
	[Fact]
	public void ThoughtBubblesShowInTheirSlots()
	{
		dino d = GuiPlayer(2);
		Run(23);
		Assert.True(d.thoughtBubbles[0].enabled);
		Assert.False(d.thoughtBubbles[1].enabled || d.thoughtBubbles[2].enabled);
		Run(11);
		Assert.True(d.thoughtBubbles[1].enabled);
		Assert.False(d.thoughtBubbles[0].enabled);
		Run(11);
		Assert.True(d.thoughtBubbles[2].enabled);
	}

	[Fact]
	public void HuntersFirstBubbleDependsOnTheHintAndTheHidingBubbleOnCover()
	{
		dino d = GuiPlayer(2, 1);
		d.hidingPlaces = new[] { At(0, 0, 100, "cover") };
		Run(23);
		Assert.False(d.thoughtBubbles[0].enabled || d.thoughtBubbles[2].enabled);
		Assert.False(d.thoughtBubblesHiding.enabled);
		// Standing 20 units from the cover shows the hiding bubble, which is gone 6 s later.
		d.transform.position = new Vector3(0, 0, 80);
		Run(1);
		Assert.True(d.thoughtBubblesHiding.enabled);
		Run(6);
		Assert.False(d.thoughtBubblesHiding.enabled);
		d.prey = new Transform[] { null, null, null, null, null, null, At(0, 0, 60, "prey") };
		// Rewinding thoughtBubblesTime by 23 s reaches the first bubble at once. With prey in slot
		// 6, bubble 2 shows in place of bubble 0; with prey in slot 7, bubble 0 shows.
		d.thoughtBubblesTime = Time.time - 23;
		Host.Frame(Dt);
		Assert.True(d.thoughtBubbles[2].enabled);
		Assert.False(d.thoughtBubbles[0].enabled);
		d.prey = new Transform[] { null, null, null, null, null, null, null, At(0, 0, 60, "prey") };
		Host.Frame(Dt);
		Assert.True(d.thoughtBubbles[0].enabled);
	}

	[Fact]
	public void BubblesShrinkOnNarrowScreens()
	{
		// At 480×320, bubble 0 shrinks to 80×40 at the corner and the hiding bubble to width 80,
		// while bubble 2 keeps width 100.
		Screen.SetResolution(480, 320, true);
		dino d = GuiPlayer(2);
		Host.Frame(Dt);
		Assert.Equal(new Rect(0, 0, 80, 40).ToString(), d.thoughtBubbles[0].pixelInset.ToString());
		Assert.Equal(100, d.thoughtBubbles[2].pixelInset.width);
		Assert.Equal(80, d.thoughtBubblesHiding.pixelInset.width);
	}
}
