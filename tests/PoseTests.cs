/*
 * Checks the pose-copying components, the billboards, the water switch and slowSpeed, building
 * each on its own object and running frames. Every copier follows one target at (1, 2, 3), which
 * the constructor makes for each test. Copier wires the target through reflection, because the
 * copier types share no field-bearing base class.
 */
using UnityEngine;
using Xunit;

// J1 pose copying, J2 billboards, J3 water switch, J4 slower animation.
public class PoseTests : Scene
{
	Transform target;

	public PoseTests() { target = At(1, 2, 3, "target"); }

	T Copier<T>(Transform bodyRef = null) where T : MonoBehaviour
	{
		T c = Put<T>(At(0, 0, 0));
		typeof(T).GetField("target").SetValue(c, target);
		if (bodyRef) typeof(T).GetField("bodyRef").SetValue(c, bodyRef);
		return c;
	}

	[Fact]
	public void EachCopierTakesItsTargetsPoseInLateUpdate()
	{
		target.rotation = Quaternion.Euler(0, 90, 0);
		// With bodyOff's animation disabled, the zombie copiers follow the target. matchPosRot
		// moves its child from local (1, 1, 1) to (0, 1, 0) and turns off the parent's animation.
		// matchPos copies position only.
		Transform bodyOff = At(0, 0, 0);
		Put<Animation>(bodyOff).enabled = false;
		Transform parent = At(5, 0, 0);
		Put<Animation>(parent);
		matchPosRot rig = Copier<matchPosRot>();
		rig.parent = parent;
		rig.transform.parent = parent;
		rig.transform.localPosition = new Vector3(1, 1, 1);
		MonoBehaviour[] rotations = { Copier<match>(), Copier<matchZombie>(bodyOff), rig };
		MonoBehaviour[] poses = { Copier<matchPosRotNPC>(), Copier<matchPosZombie>(bodyOff), Copier<matchPosRotZombie>(bodyOff) };
		matchPos pos = Copier<matchPos>();
		Host.Frame(Dt);
		foreach (MonoBehaviour c in rotations) Near(target.rotation, c.transform.rotation);
		foreach (MonoBehaviour c in poses) {
			Near(target.rotation, c.transform.rotation);
			Near(target.position, c.transform.position);
		}
		Near(target.position, pos.transform.position);
		Near(Quaternion.identity, pos.transform.rotation);
		Near(new Vector3(0, 1, 0), rig.transform.localPosition);
		Assert.False(parent.animation.enabled);
	}

	[Fact]
	public void CopiersHoldOffUnderTheirOwnConditions()
	{
		target.rotation = Quaternion.Euler(0, 90, 0);
		Transform bodyOn = At(0, 0, 0);
		Put<Animation>(bodyOn);
		Transform parent = At(0, 0, 0);
		Put<Animation>(parent).enabled = false;
		matchPosRot rig = Copier<matchPosRot>();
		rig.parent = parent;
		// With useOwnAnimation and giant.ownAnimation both 1 and bodyOn animating, none of these
		// copiers turns. matchPosRot instead enables its parent's animation and plays the shared
		// clip. matchNPC resumes once giant.ownAnimation is 0.
		MonoBehaviour[] idle = { Copier<match>(), Copier<matchNPC>(), Copier<matchZombie>(bodyOn), Copier<matchPosRotZombie>(bodyOn) };
		match.useOwnAnimation = 1;
		match.useOwnAnimationStr = "run";
		giant.ownAnimation = 1;
		Host.Frame(Dt);
		foreach (MonoBehaviour c in idle) Near(Quaternion.identity, c.transform.rotation);
		Assert.Equal("run", rig.onAnim);
		Assert.True(parent.animation.enabled);
		Assert.Equal("run", Playing(parent));
		giant.ownAnimation = 0;
		Host.Frame(Dt);
		Near(target.rotation, idle[1].transform.rotation);
	}

	[Fact]
	public void BillboardsFaceTheCameraAndFaceFrontTurnsAwayAgainstItsReference()
	{
		Put<Camera>(At(0, 0, -10, "camera"));
		faceFrontNPC npc = Put<faceFrontNPC>(At(0, 0, 0));
		faceFront sign = Put<faceFront>(At(0, 0, 0));
		sign.refVec = At(0, 0, 0);
		Host.Frame(Dt);
		// The camera is at z -10. faceFrontNPC turns toward it (-z) and faceFront turns away (+z);
		// faceFront flips when refVec turns 180°.
		Near(new Vector3(0, 0, -1), npc.transform.forward);
		Near(new Vector3(0, 0, 1), sign.transform.forward);
		sign.refVec.rotation = Quaternion.Euler(0, 180, 0);
		Host.Frame(Dt);
		Near(new Vector3(0, 0, -1), sign.transform.forward);
	}

	[Fact]
	public void WaterSwitchShowsExactlyOneWater()
	{
		Transform near = At(0, 0, 0), far = At(0, 0, 0);
		Put<Renderer>(near);
		Put<Renderer>(far);
		ShowOnlyOneWaterObject water = Put<ShowOnlyOneWaterObject>(At(0, 0, 0));
		water.nearWaterObject = near.gameObject;
		water.farWaterObject = far.gameObject;
		Host.Frame(Dt);
		Assert.False(near.renderer.enabled);
		Assert.True(far.renderer.enabled);
		// The trigger handlers are called directly. Entering shows only the near water, and
		// leaving shows only the far water.
		water.OnTriggerEnter();
		Assert.True(near.renderer.enabled);
		Assert.False(far.renderer.enabled);
		water.OnTriggerExit();
		Assert.False(near.renderer.enabled);
		Assert.True(far.renderer.enabled);
	}

	[Fact]
	public void SlowSpeedSlowsOnlyTheStatesPlayingAtStart()
	{
		Transform t = At(0, 0, 0);
		Animation anim = Put<Animation>(t);
		// Animation.Play stops the other clip, so only walk is playing when slowSpeed starts, and
		// only walk drops to speed 0.8.
		anim.Play("idle");
		anim.Play("walk");
		Put<slowSpeed>(t);
		Host.Frame(Dt);
		foreach (AnimationState s in anim) Assert.Equal(s.name == "walk" ? 0.8f : 1f, s.speed, 4);
	}
}
