/*
 * Exercises the excavator's joints and its dig, dump and hand-off steps on levels 3, 6, 15 and 17,
 * checking transforms, progress text and which objects end up shown. Site builds each scene and
 * plays one tick. From there a test advances the shared clock with Host.Play and drives the
 * machine through CF2Input axes, the State fields, the Scenes helpers Dig, Dump, OpenHand and
 * CloseHand, or SendMessage calls that fire trigger and collision callbacks directly. Timings are
 * pinned by pairs of asserts just before and just after a deadline.
 */
using ControlFreak2;
using UnityEngine;
using Xunit;
using static Scenes;

public class ExcavatorTests
{
    /// <summary>
    /// Folds a 0–360 Euler reading into the range above -180 up to 180, so a joint turned below
    /// zero reads negative: 358.5 gives -1.5, while 180 itself stays 180.
    /// </summary>
    static float Angle(float degrees) => degrees > 180 ? degrees - 360 : degrees;

    /// <summary>
    /// Opens a fresh host and stores the level before Managers and Excavator run. It then wires the
    /// controls object and plays one 0.02 s tick, so start-up code has run before the test acts.
    /// </summary>
    static ExcavatorControl1 Site(int level)
    {
        Host.Open();
        Preferences.Instance.Level = level;
        Managers(1);
        ExcavatorControl1 e = Excavator();
        e.excvatorFreak = Obj("ExcavatorControls");
        Host.Play(0.02f);
        return e;
    }

    // A dump's progress tween and the particles' 2 s both end within 2 s of the hand closing.
    static void DigAndDump(ExcavatorControl1 e)
    {
        Dig(e);
        Dump(e);
        Host.Play(2f);
    }

    [Fact]
    public void TheJointsTurnByTheirStepsAndStopAtTheirLimits()
    {
        ExcavatorControl1 e = Site(1);
        CF2Input.SetAxis("StateBody", 1);
        CF2Input.SetAxis("StateLBow", -0.9f);
        (e.StateArm, e.StateHand) = (1, 1);
        // Update reads the axes after the frame's FixedUpdate, so they act from the next tick.
        Host.Play(0.1f);
        // After five ticks the body reads 1.6 and the arm 1.5. The body's axis only counts from
        // the second tick (4 × 0.4), while the arm's State field acts on all five (5 × 0.3). The
        // lBow axis at -0.9 leaves that joint at 0.
        Assert.Equal(1.6f, Angle(e.body.localEulerAngles.y), 2);
        Assert.Equal(0f, Angle(e.lBow.localEulerAngles.z), 2);
        Assert.Equal(1.5f, Angle(e.arm.localEulerAngles.y), 2);
        Assert.Equal(-55f, Angle(e.hand.localEulerAngles.z), 2);
        // The full -1 axis does move the lBow, where -0.9 did not.
        CF2Input.SetAxis("StateLBow", -1);
        Host.Play(5f);
        // Each window is one step wide past its stop, so the stops sit at 90, -30, 40 and 0
        // degrees.
        Assert.InRange(Angle(e.body.localEulerAngles.y), 90f, 90.41f);
        Assert.InRange(Angle(e.lBow.localEulerAngles.z), -30.31f, -30f);
        Assert.InRange(Angle(e.arm.localEulerAngles.y), 40f, 40.31f);
        Assert.InRange(Angle(e.hand.localEulerAngles.z), 0f, 1.01f);
        CF2Input.SetAxis("StateBody", -1);
        CF2Input.SetAxis("StateLBow", 0);
        (e.StateArm, e.StateHand) = (-1, -1);
        // Ten seconds cover the longest swing, the body's 180 degrees at 0.4 a tick: 450 ticks, or
        // 9 s.
        Host.Play(10f);
        // The motion has already run, so this reset only clears the axis before the asserts read
        // the stops.
        CF2Input.SetAxis("StateBody", 0);
        Assert.InRange(Angle(e.body.localEulerAngles.y), -90.41f, -90f);
        Assert.InRange(Angle(e.arm.localEulerAngles.y), -40.31f, -40f);
        // The hand's lower stop is -60, again with room for one 1-degree step past it.
        Assert.InRange(Angle(e.hand.localEulerAngles.z), -61.01f, -60f);
    }

    [Fact]
    public void Level3DumpsTwoBucketsInTheBoxAndCompletes()
    {
        ExcavatorControl1 e = Site(3);
        MeshRenderer box = GameObject.Find("Box").GetComponent<MeshRenderer>();
        // On level 3 the progress bar is shown at 0% from the start.
        Assert.True(e.progressBar.activeSelf);
        Assert.Equal("0%", e.progressCount.text);

        // Closing outside the Box keeps the sand in the hand.
        Dig(e);
        Check.Near(new Vector3(3.3f, 3.3f, 3.3f), e.sand.transform.localScale);
        // A close without the Box trigger keeps the sand in the hand and leaves progress at 0%.
        CloseHand(e);
        Host.Play(2f);
        Assert.True(e.sandInhand.activeSelf);
        Assert.Equal("0%", e.progressCount.text);

        Dig(e);
        // Fires OnTriggerStay with the Box collider as physics would; the Box turns to the green
        // material while the bucket is over it.
        e.gameObject.SendMessage("OnTriggerStay", box.GetComponent<Collider>());
        Assert.Same(e.greenTran, box.material);
        Dump(e);
        // The dump turns the Box red, hides the sand in hand and starts the particles.
        Assert.Same(e.redTrans, box.material);
        Assert.True(e.sandParticles.activeSelf && !e.sandInhand.activeSelf);
        Host.Play(2f);
        // Each bucket adds 50%, so two complete the level. The upcoming objects rise 0.54 per
        // dump: 2.02 after the first, 2.56 after the second.
        Assert.Equal("50%", e.progressCount.text);
        Assert.Equal(2.02f, e.level3UpcomingObjects.transform.localPosition.y, 3);
        // Two seconds after the first dump the particles are off again and the level is not yet
        // complete.
        Assert.False(e.sandParticles.activeSelf || GameManager.instance.levelCompletePanel.activeSelf);

        DigAndDump(e);
        // The sand's scale has gone from 3.3 after the first dig to 2.5 after the third.
        Check.Near(new Vector3(2.5f, 2.5f, 2.5f), e.sand.transform.localScale);
        Assert.Equal("100%", e.progressCount.text);
        Assert.Equal(2.56f, e.level3UpcomingObjects.transform.localPosition.y, 3);
        Assert.True(GameManager.instance.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void Level6FillsTheFillerAndTheMixtureCompletesTheLevel()
    {
        ExcavatorControl1 e = Site(6);
        // These level-6 objects are wired after Site and start hidden, so each later activeSelf
        // check shows a step that turned it on.
        e.level6UpcomingObj = Obj("Level6Upcoming", false);
        e.uperFillerParticles = Obj("FillerParticles", false);
        e.uperUpcomingPart = Obj("FillerUpperPart", false);
        e.btnLoadMixture = Obj("LoadMixtureButton", false);
        e.mixturFillingParticles = Obj("MixtureParticles", false);
        DigAndDump(e);
        Assert.True(e.level6UpcomingObj.activeSelf);
        // After the first dump the upcoming object is shown at y scale 1.1236. Half a second into
        // the second dump it reads 1.9290, a tween still running.
        Assert.Equal(1.123588f, e.level6UpcomingObj.transform.localScale.y, 3);
        Dig(e);
        Dump(e);
        Host.Play(0.5f);
        Assert.Equal(1.929012f, e.level6UpcomingObj.transform.localScale.y, 3);
        Host.Play(1.5f);
        // Two seconds after the second dump the Box is hidden and the filler's upper part and
        // particles are shown.
        Assert.False(Check.Shown("Box"));
        Assert.True(e.uperUpcomingPart.activeSelf && e.uperFillerParticles.activeSelf);
        // The load-mixture button appears between 9.5 and 9.8 s after the second dump; by then the
        // controls and the upcoming object are hidden.
        Host.Play(7.5f);
        Assert.False(e.btnLoadMixture.activeSelf);
        Host.Play(0.3f);
        Assert.True(e.btnLoadMixture.activeSelf);
        Assert.False(e.excvatorFreak.activeSelf || e.level6UpcomingObj.activeSelf);

        // Filling starts the mixture particles and hides the upper part. Completion lands between
        // 7.9 and 8.1 s later, when the particles stop.
        e.FillMixture();
        Assert.True(e.mixturFillingParticles.activeSelf && !e.uperUpcomingPart.activeSelf);
        Host.Play(7.9f);
        Assert.False(GameManager.instance.levelCompletePanel.activeSelf);
        Host.Play(0.2f);
        Assert.False(e.mixturFillingParticles.activeSelf);
        Assert.True(GameManager.instance.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void Level15DigsDownAndSwitchesToTheWaterTank()
    {
        ExcavatorControl1 e = Site(15);
        e.DownGoing = Obj("DownGoing");
        (e.waterTank, e.tankPosition) = (Obj("WaterTank", false), Obj("TankPosition"));
        (e.tankPosition.transform.position, e.tankPosition.transform.eulerAngles) = (new Vector3(5, 0, 8), new Vector3(0, 90, 0));
        (e.extraExcvators, e.arrows) = (Obj("ExtraExcavators"), Obj("Arrows", false));
        DigAndDump(e);
        // Each dump lowers DownGoing by 2: -2.22 after the first, -4.22 after the second, at 50%
        // each.
        Assert.Equal(-2.22f, e.DownGoing.transform.localPosition.y, 3);
        Assert.Equal("50%", e.progressCount.text);
        DigAndDump(e);
        Assert.Equal(-4.22f, e.DownGoing.transform.localPosition.y, 3);
        Check.Near(new Vector3(4, 4, 4), e.sand.transform.localScale);
        // After the second dump the water tank and arrows are shown at the tank pose. The
        // excavator, its controls and the extra excavators are hidden.
        Assert.True(e.waterTank.activeSelf && e.arrows.activeSelf);
        Check.Near(e.tankPosition.transform.position, e.waterTank.transform.position);
        Check.NearAngles(e.tankPosition.transform.eulerAngles, e.waterTank.transform.eulerAngles);
        Assert.False(e.extraExcvators.activeSelf || e.excvatorFreak.activeSelf || e.gameObject.activeSelf);
    }

    [Fact]
    public void Level17CarriesTwoObjectsThenHandsControlToTheLoader()
    {
        ExcavatorControl1 e = Site(17);
        // Gives the excavator a car controller so the hand-off can be seen in its canControl.
        RCC_CarControllerV3 excavatorControl = e.gameObject.AddComponent<RCC_CarControllerV3>();
        (e.handObject, e.objPosition) = (e.hand.gameObject, Obj("ObjPosition", parent: e.hand).transform);
        // One unit below the hand, so the snap checked later is a real move.
        e.objPosition.localPosition = new Vector3(0, -1, 0);
        (e.parentOfDrop, e.loader) = (Obj("Dropped"), Obj("Loader"));
        // The loader starts without control, so it being on at the end shows the hand-off.
        e.loader.AddComponent<RCC_CarControllerV3>().canControl = false;
        (e.laoderControlls, e.level17Objects, e.level17Arrows) = (Obj("LoaderControls", false), Obj("Level17Objects", false), Obj("Level17Arrows", false));
        e.animatObject = Obj("AnimatedObject");
        for (int i = 0; i < 2; i++)
        {
            GameObject crate = Obj("Crate" + i, tag: "PickAble");
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<Rigidbody>();
            // The bucket's trigger on a crate puts nothing in the hand, so closing drops nothing.
            OpenHand(e);
            e.gameObject.SendMessage("OnTriggerStay", crate.GetComponent<Collider>());
            CloseHand(e);
            Assert.Equal(i == 0 ? "0%" : "50%", e.progressCount.text);
            // With the hand closed, touching the crate does not pick it up.
            e.gameObject.SendMessage("OnCollisionEnter", new Collision(crate));
            Assert.Null(crate.transform.parent);
            OpenHand(e);
            // With the hand open, the crate goes under the hand at objPosition. Its Rigidbody is
            // removed and its collider disabled.
            e.gameObject.SendMessage("OnCollisionEnter", new Collision(crate));
            Assert.Equal(e.hand, crate.transform.parent);
            Check.Near(e.objPosition.position, crate.transform.position);
            Assert.False(crate.GetComponent<Rigidbody>() != null || crate.GetComponent<BoxCollider>().enabled);
            // Closing drops the crate into Dropped and restores its Rigidbody and collider. Its
            // PickAble tag is cleared, so it cannot be picked up again.
            CloseHand(e);
            Assert.Equal(e.parentOfDrop.transform, crate.transform.parent);
            Assert.True(crate.GetComponent<Rigidbody>() != null && crate.GetComponent<BoxCollider>().enabled);
            Assert.Equal("Untagged", crate.tag);
            Host.Play(2f);
            // Progress lands 2 s after the drop, 50% per crate.
            Assert.Equal(i == 0 ? "50%" : "100%", e.progressCount.text);
        }
        // After the second crate the excavator loses control and its controls and animated object
        // are hidden. The loader gains control and its controls, arrows and objects are shown.
        Assert.False(excavatorControl.canControl || e.excvatorFreak.activeSelf || e.animatObject.activeSelf);
        Assert.True(e.loader.GetComponent<RCC_CarControllerV3>().canControl);
        Assert.True(e.laoderControlls.activeSelf && e.level17Arrows.activeSelf && e.level17Objects.activeSelf);
    }
}
