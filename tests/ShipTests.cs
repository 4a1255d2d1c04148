/*
 * Exercises the ship-level actors: the treasure and reward chests, the giant, skeletons, zombies
 * and the grappling enemy ship. Each test builds its actor with a helper, then moves the shared
 * player or a target and runs frames. It checks clips, positions, the gold and health statics, and
 * PlayerPrefs.
 */
using UnityEngine;
using Xunit;

// J5 treasure chest, J6 reward chest, J7 giant, J8 skeleton, J9 zombie, J10 grappling.
public class ShipTests : Scene
{
	Transform player;

	public ShipTests() { player = At(0, 0, 5, "player"); }

	chestAnimation Chest(int bones)
	{
		Transform t = At(0, 0, 0, "chest");
		Put<Animation>(t);
		chestAnimation chest = Put<chestAnimation>(t);
		chest.player = player;
		chest.bones = bones;
		return chest;
	}

	[Fact]
	public void GoldChestOpensOncePaysOnceAndClearsAfter20Seconds()
	{
		// The player starts 5 away and the chest stays shut. At 0.5 away it opens, adds 4000 to
		// the starting 300 gold and saves the total. It keeps foundTreasure at 2 for about 20 s
		// without paying again.
		chestAnimation chest = Chest(0);
		Run(1);
		Assert.Equal(0, chest.opened);
		player.position = new Vector3(0, 0, 0.5f);
		Run(1);
		Assert.Equal("open", Playing(chest));
		Assert.Equal(4300, character.gold);
		Assert.Equal(4300, PlayerPrefs.GetInt("Gold"));
		Assert.Equal(2, chestAnimation.foundTreasure);
		Run(18);
		Assert.Equal(2, chestAnimation.foundTreasure);
		Run(1.1f);
		Assert.Equal(0, chestAnimation.foundTreasure);
		Assert.Equal(4300, character.gold);
	}

	[Fact]
	public void BonesChestPaysNothingAndClearsAfter6Seconds()
	{
		// A bones chest sets foundTreasure to 1 for 6 s and pays nothing.
		Chest(1);
		player.position = Vector3.zero;
		Run(5.9f);
		Assert.Equal(1, chestAnimation.foundTreasure);
		Assert.Equal(300, character.gold);
		Run(0.2f);
		Assert.Equal(0, chestAnimation.foundTreasure);
	}

	[Fact]
	public void RewardChestShowsItsSkinsAndOpensOnceWhenTold()
	{
		Transform t = At(0, 0, 0);
		Animation anim = Put<Animation>(t);
		chestAnimation2 chest = Put<chestAnimation2>(t);
		chest.skin = new[] { At(0, 0, 0) };
		Put<Renderer>(chest.skin[0]).enabled = false;
		// Nothing plays until timeToOpen is set. Then the skin renderer is enabled and open plays
		// once, finishing within 2 s.
		Run(1);
		Assert.Null(Playing(chest));
		chestAnimation2.timeToOpen = 1;
		Host.Frame(Dt);
		Assert.True(chest.skin[0].renderer.enabled);
		Assert.Equal("open", Playing(chest));
		Run(2);
		Assert.Null(Playing(chest));
	}

	giant Giant()
	{
		giant g = Put<giant>(At(100, 0, 0, "giant"));
		g.target = At(300, 0, 0, "ship");
		g.skin = At(0, 0, 0, "skin");
		g.myskin = At(0, 0, 0, "myskin");
		Put<Animation>(g.skin);
		Put<Animation>(g.myskin);
		g.rock = At(100, 1, 0, "rock");
		g.hand = At(100, 7, 0, "hand");
		return g;
	}

	[Fact]
	public void GiantCirclesWhenFarAndThrowsTheRockWithin50()
	{
		giant g = Giant();
		// Far from its target, the giant circles (100, 0, 0) at radius 4 and 0.1 radian per
		// second, using the previous frame's time. At t = 9.98 it sits near (103.36, 0, -2.17).
		Run(10);
		float t = Time.time - Dt;
		Near(new Vector3(100 + 4 * Mathf.Sin(0.1f * t), 0, -4 * Mathf.Cos(0.1f * t)), g.transform.position);
		Near(new Vector3(100, 1, 0), g.rock.position);
		Assert.Equal(1, giant.ownAnimation);
		// At 40 away the giant throws: the shared animation stops, its own skin plays the crouched
		// clip and the rock snaps to the hand. The next frame frees the rock, which rises above 7
		// within 3 s, and once caught the rock is back in the hand.
		g.target.position = new Vector3(140, 0, 0);
		Host.Frame(Dt);
		Assert.Equal(0, giant.ownAnimation);
		Assert.False(g.skin.animation.enabled);
		Assert.Equal("Generic_Granade_crouched", Playing(g.myskin));
		Near(g.hand.position, g.rock.position);
		Host.Frame(Dt);
		Assert.Equal(1, g.freeRock);
		Assert.True(g.rock.position.x > 100);
		Run(3);
		Assert.True(g.rock.position.y > 7);
		for (int i = 0; i < 500 && g.freeRock == 1; i++) Host.Frame(Dt);
		Near(g.hand.position, g.rock.position);
	}

	[Fact]
	public void GiantFacesTheTargetWithin120()
	{
		giant g = Giant();
		// A target 100 away along +z is turned toward, but no rock is thrown.
		g.target.position = new Vector3(100, 0, 100);
		Run(10);
		Assert.Equal(1, giant.ownAnimation);
		Assert.True(Vector3.Dot(g.transform.forward, Vector3.forward) > 0.9f);
		Near(new Vector3(100, 1, 0), g.rock.position);
	}

	skeleton Skeleton(int id, Transform target)
	{
		Transform t = At(0, 0, 0, "skeleton" + id);
		Put<Animation>(t).wrapMode = WrapMode.Loop;
		skeleton s = Put<skeleton>(t);
		s.playerId = id;
		s.target = target;
		s.myHips = At(0, 1, 0, "hips");
		s.myHips.parent = t;
		s.weaponTip = At(0, 1, 0, "tip");
		s.weaponTip.parent = t;
		return s;
	}

	[Fact]
	public void SkeletonWalksAtTheTargetAttacksAndItsTipCostsTwoHealth()
	{
		// The skeleton runs at the player with its hips kept 1 unit up, and is attacking by 5.1 s.
		// A player at the weapon tip loses 2 health per hit, with no second hit within 3 s but one
		// by 4.1 s.
		skeleton s = Skeleton(0, player);
		Run(1);
		Assert.Equal("run", Playing(s));
		Assert.True(s.transform.position.z > 1);
		Near(new Vector3(0, 1, s.transform.position.z), s.myHips.position);
		Run(4.1f);
		Assert.Equal("attack", Playing(s));
		player.position = s.weaponTip.position;
		Host.Frame(Dt);
		Assert.Equal(98, character.health);
		Run(3);
		Assert.Equal(98, character.health);
		Run(1.1f);
		Assert.Equal(96, character.health);
	}

	[Fact]
	public void SkeletonDiesOnTheFifthHitAndHandsOnTheTurn()
	{
		skeleton s = Skeleton(0, player);
		skeleton next = Skeleton(1, player);
		next.enabled = false;
		s.nextAttacker = next;
		// The first four hits leave died at 0. The fifth hit kills, enables nextAttacker, counts
		// one kill and disables the controller. Later hits don't recount, and the die clip stops
		// at speed 0.
		for (int hit = 1; hit <= 5; hit++) {
			Assert.Equal(0, s.died);
			s.gotHit = 1;
			Host.Frame(Dt);
		}
		Assert.Equal(1, s.died);
		Assert.True(next.enabled);
		Assert.Equal(1, skeleton.numSkeletonsKilled);
		Assert.False(s.GetComponent<CharacterController>().enabled);
		Assert.Equal("die", Playing(s));
		s.gotHit = 1;
		Run(2.1f);
		Assert.Equal(1, skeleton.numSkeletonsKilled);
		foreach (AnimationState state in s.animation) if (state.enabled) Assert.Equal(0, state.speed);
	}

	[Fact]
	public void SkeletonOnlyMovesOnItsTurnAndIsHurtOverboard()
	{
		// Only playerId 0 moves, so the waiting skeleton stays at the origin. Falling overboard
		// costs 2 damage at once and 2 more between 6 and 9 s.
		skeleton waiting = Skeleton(1, player);
		skeleton s = Skeleton(0, player);
		s.GetComponent<CharacterController>().floor = float.NegativeInfinity;
		Run(1);
		Near(Vector3.zero, waiting.transform.position);
		Assert.Equal(-0.2f, s.transform.position.y, 4);
		Assert.Equal(2, s.damage);
		Run(5);
		Assert.Equal(2, s.damage);
		Run(3);
		Assert.Equal(4, s.damage);
	}

	zombie Zombie(float distance)
	{
		Transform t = At(0, 0, 0, "zombie");
		Put<Animation>(t).wrapMode = WrapMode.Loop;
		zombie z = Put<zombie>(t);
		z.target = At(0, 0, distance, "victim");
		z.myBody = At(0, 0, 0, "body");
		Put<Animation>(z.myBody);
		z.myBodyRenderer = z.myBody;
		Put<Renderer>(z.myBodyRenderer).enabled = false;
		z.myHips = At(0, 1, 0, "hips");
		z.myHips.parent = t;
		z.weaponTip = At(0, 1, 0, "tip");
		z.weaponTip.parent = t;
		return z;
	}

	[Fact]
	public void ZombieChasesWithin5AndOneHitKillsIt()
	{
		// A victim 4 away is chased with the body animating. A victim at the weapon tip loses 6
		// health, and one hit kills the zombie, enables the next one and is counted once.
		zombie z = Zombie(4);
		zombie next = Zombie(30);
		next.enabled = false;
		z.nextAttacker = next;
		Run(1);
		Assert.True(z.transform.position.z > 0.1f, z.transform.position.ToString());
		Assert.True(z.myBody.animation.enabled);
		Assert.Equal("walk", Playing(z));
		z.target.position = z.weaponTip.position;
		Host.Frame(Dt);
		Assert.Equal(94, character.health);
		z.gotHit = 1;
		Host.Frame(Dt);
		Assert.Equal(1, z.died);
		Assert.Equal("die", Playing(z));
		Assert.True(next.enabled);
		Assert.Equal(1, zombie.numZombiesKilled);
		Run(1);
		Assert.Equal(1, zombie.numZombiesKilled);
	}

	[Fact]
	public void ZombieIsFrozenBeyond20AndLoweredBetween5And20()
	{
		// At 30 away the zombie stays still, with body animation and controller off. At 10 away it
		// drops to y 0.6 and is shown, still without body animation.
		zombie z = Zombie(30);
		Run(1);
		Assert.False(z.myBody.animation.enabled);
		Assert.False(z.GetComponent<CharacterController>().enabled);
		Near(Vector3.zero, z.transform.position);
		z.target.position = new Vector3(0, 0, 10);
		Host.Frame(Dt);
		Assert.Equal(1 + 0.6f - 1.0f, z.transform.position.y, 4);
		Assert.True(z.myBodyRenderer.renderer.enabled);
		Assert.False(z.myBody.animation.enabled);
	}

	/// <summary>
	/// The thrower stands at the enemy's spot, 1 unit up. For a close enemy the first rail is the
	/// nearer: 4 against about 10.8 from (4, 1, 0).
	/// </summary>
	grappleHook Grappler(float distance)
	{
		grappleHook g = Put<grappleHook>(At(distance, 0, 0, "enemy"));
		g.id = 3;
		g.ship = At(0, 0, 0, "ship");
		g.pullAsideTargets = new[] { At(0, 0, 2, "side") };
		g.throwers = new[] { At(distance, 1, 0, "thrower") };
		g.targets = new[] { At(0, 1, 0, "rail"), At(0, 1, 10, "rail2") };
		g.hooks = new[] { At(50, 50, 50, "hook") };
		g.throwing = new int[1];
		g.throwingClosest = new int[1];
		g.throwingYvel = new float[1];
		grappleHookRenderEnable render = Put<grappleHookRenderEnable>(g.hooks[0]);
		render.renderItem = new[] { At(0, 0, 0, "hookMesh") };
		Put<Renderer>(render.renderItem[0]).enabled = false;
		render.line = Put<LineRenderer>(g.hooks[0]);
		render.line.enabled = false;
		return g;
	}

	[Fact]
	public void EnemyShipLatchesHooksPullsAlongsideAndBurns()
	{
		// Moving to 4 units latches the hook: grappling becomes 1 and the hook mesh and line show,
		// and Grappling is saved after about 1 s. By 10 s the hook is on rail 0, the line runs
		// from thrower to hook, and the ship is within 1 of the pull-aside point. Two seconds
		// later the close level loads, Burned 3 and prevShipDock 1 are saved, and the component
		// disables itself.
		grappleHook g = Grappler(10);
		grappleHookRenderEnable render = g.hooks[0].GetComponent<grappleHookRenderEnable>();
		Host.Frame(Dt);
		g.transform.position = new Vector3(4, 0, 0);
		Host.Frame(Dt);
		Assert.Equal(1, grappleHook.grappling);
		Assert.True(render.renderItem[0].renderer.enabled);
		Assert.True(render.line.enabled);
		Run(0.9f);
		Assert.False(PlayerPrefs.HasKey("Grappling"));
		Run(0.2f);
		Assert.Equal(1, PlayerPrefs.GetInt("Grappling"));
		Assert.Equal(0, g.throwingClosest[0]);
		Run(9);
		Near(g.targets[0].position, g.hooks[0].position);
		Near(g.throwers[0].position, render.line.positions[0]);
		Near(g.hooks[0].position, render.line.positions[1]);
		Assert.True((g.transform.position - g.pullAsideTargets[0].position).magnitude < 1);
		Assert.Null(Application.loadedLevelName);
		Run(2);
		Assert.Equal("Ship Game Close", Application.loadedLevelName);
		Assert.Equal(3, PlayerPrefs.GetInt("Burned"));
		Assert.Equal(1, townJS.prevShipDock);
		Assert.False(g.enabled);
	}

	[Fact]
	public void HooksWaitAtTheirThrowersWithin16AndABurnedShipStops()
	{
		// At 10 away no hook is thrown, and the hook waits at its thrower. With Burned already 3,
		// coming close disables the ship without grappling.
		grappleHook g = Grappler(10);
		Host.Frame(Dt);
		Assert.Equal(0, grappleHook.grappling);
		Near(g.throwers[0].position, g.hooks[0].position);
		Assert.Equal(g.throwers[0], g.hooks[0].GetComponent<grappleHookRenderEnable>().thrower);
		PlayerPrefs.SetInt("Burned", 3);
		g.transform.position = new Vector3(1, 0, 2);
		Host.Frame(Dt);
		Assert.False(g.enabled);
		Assert.Equal(0, grappleHook.grappling);
	}
}
