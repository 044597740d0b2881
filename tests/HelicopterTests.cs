/*
 * Tests the helicopter's key flight and four scripted sequences: the landing pad, the hospital
 * pad, the hook's load delivered to a helipad, and the six level-7 roofs. Each sequence fires a
 * trigger through SendMessage, sets the static landingAuto flag and hands control back or
 * completes the level at a timed point. The asserts read HelicopterController.landingAuto
 * directly, since it is shared through the type.
 */
using ControlFreak2;
using UnityEngine;
using Xunit;
using static Scenes;

public class HelicopterTests
{
    /// <summary>
    /// Presses the key for the given time; with 0.02 s ticks, 0.2 s is ten ticks.
    /// </summary>
    static void Hold(KeyCode key, float seconds)
    {
        CF2Input.SetKey(key, true);
        Host.Play(seconds);
        CF2Input.SetKey(key, false);
    }

    /// <summary>
    /// landingAuto is static and outlives a test, so each helicopter starts with it cleared.
    /// </summary>
    static Collider Helicopter(string tag, Vector3 position)
    {
        HelicopterController.landingAuto = false;
        GameObject heli = Obj("Helicopter", tag: tag);
        heli.AddComponent<HelicopterController>();
        heli.transform.position = position;
        return heli.AddComponent<BoxCollider>();
    }

    [Fact]
    public void TheKeysFlyTheHelicopterWithinItsHeightsUnlessALandingFliesIt()
    {
        Host.Open();
        Transform heli = Helicopter("MainPlayer", new Vector3(0, 249.9f, 0)).transform;
        Hold(KeyCode.Alpha8, 0.2f);
        // Ten 0.05 climbs would reach 250.4; the window allows only one step past a ceiling at
        // 250.
        Assert.InRange(heli.position.y, 249.99f, 250.06f);
        heli.position = new Vector3(0, 2, 0);
        Hold(KeyCode.Alpha2, 1f);
        // Fifty descent ticks from 2 stop at a floor near 1.5.
        Assert.InRange(heli.position.y, 1.44f, 1.5f);

        // Forward and back a unit a tick; a turn tick is 1 degree and 0.05 along z from where it is.
        heli.position = new Vector3(0, 10, 0);
        Hold(KeyCode.Keypad8, 0.2f);
        Hold(KeyCode.Keypad2, 0.1f);
        Hold(KeyCode.Keypad6, 0.2f);
        // Traced: +10 forward, -5 back, and 10 turn ticks adding 0.5 along z give z = 5.5, with a
        // yaw of 10.
        Check.Near(new Vector3(0, 10, 5.5f), heli.position);
        Check.NearAngles(new Vector3(0, 10, 0), heli.eulerAngles);
        Hold(KeyCode.Keypad4, 0.1f);
        Hold(KeyCode.Alpha8, 0.02f);
        // Five left-turn ticks bring the yaw to 5 and add 0.25 along z (5.75); one climb tick adds
        // 0.05 to the height.
        Check.Near(new Vector3(0, 10.05f, 5.75f), heli.position);
        Check.NearAngles(new Vector3(0, 5, 0), heli.eulerAngles);

        HelicopterController.landingAuto = true;
        // With landingAuto set, climb, forward and turn keys leave the position unchanged.
        foreach (KeyCode key in new[] { KeyCode.Alpha8, KeyCode.Keypad8, KeyCode.Keypad6 }) Hold(key, 0.1f);
        Check.Near(new Vector3(0, 10.05f, 5.75f), heli.position);
    }

    [Fact]
    public void LandingOnThePadGlidesTheHelicopterInAndCompletesTheLevel()
    {
        Host.Open();
        GameManager manager = Managers(3);
        Transform target = Obj("_heliPos").transform;
        (target.position, target.eulerAngles) = (new Vector3(10, 0, 5), new Vector3(0, 90, 0));
        GameObject pad = Obj("Pad");
        Animator marker = pad.AddComponent<Animator>();
        pad.AddComponent<MeshRenderer>();
        pad.AddComponent<HeliLanding>();
        Collider heli = Helicopter("MainPlayer", new Vector3(0, 20, 0));
        Host.Play(0.1f);

        pad.SendMessage("OnTriggerEnter", heli);
        // A second entry adds no second mission point.
        pad.SendMessage("OnTriggerEnter", heli);
        // Entering hides the pad's marker animation and renderer and hands flight to landingAuto.
        Assert.False(marker.enabled || pad.GetComponent<MeshRenderer>().enabled);
        Assert.True(Check.Shown("MissionPoint1") && !Check.Shown("MissionPoint2"));
        Assert.True(HelicopterController.landingAuto);
        // The held climb key is ignored during the glide, which reaches the target pose within 5.1
        // s.
        Hold(KeyCode.Alpha8, 5.1f);
        Check.Near(target.position, heli.transform.position);
        Check.NearAngles(target.eulerAngles, heli.transform.eulerAngles);
        // The level completes between 14.9 and 15.1 s after landing, and landingAuto is cleared at
        // that point.
        Host.Play(9.8f);
        Assert.False(manager.levelCompletePanel.activeSelf);
        Host.Play(0.2f);
        Assert.False(HelicopterController.landingAuto);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void ParkingAtTheHospitalGlidesInAndHandsTheHelicopterBack()
    {
        Host.Open();
        Managers(3);
        GameObject pad = Obj("HospitalPad");
        pad.AddComponent<BoxCollider>();
        Obj("PadMarker", parent: pad.transform);
        HeliParkingIsland parking = pad.AddComponent<HeliParkingIsland>();
        (parking.isHosp, parking.heliHosp) = (true, Obj("HeliHospital").transform);
        parking.heliHosp.position = new Vector3(-20, 3, 0);
        Collider heli = Helicopter("vehicleBody", new Vector3(0, 30, 0));
        Host.Play(0.1f);

        pad.SendMessage("OnTriggerEnter", heli);
        // Entering disables the pad's collider and hides its marker child.
        Assert.False(pad.GetComponent<BoxCollider>().enabled || Check.Shown("PadMarker"));
        Assert.True(Check.Shown("MissionPoint1") && !Check.Shown("MissionPoint2"));
        Assert.True(HelicopterController.landingAuto);
        // The helicopter glides to heliHosp within 15.1 s and the second mission point is shown.
        Host.Play(15.1f);
        Check.Near(parking.heliHosp.position, heli.transform.position);
        Assert.True(Check.Shown("MissionPoint2"));
        Assert.Equal("vehicleBody", heli.tag);
        // Control is back: five climb ticks from 3 give 3.25.
        Hold(KeyCode.Alpha8, 0.1f);
        Assert.InRange(heli.transform.position.y, 3.2f, 3.3f);
    }

    [Fact]
    public void TheHookCarriesOneLoadToTheHelipadWhichCompletesTheLevel()
    {
        Host.Open();
        GameManager manager = Managers(3);
        HookPick hook = Obj("Hook").AddComponent<HookPick>();
        hook.tagsToBePicked = new[] { "PickAble" };
        GameObject load = Obj("Load", tag: "PickAble");
        Obj("LoadMarker", parent: load.transform);
        Collider loadCollider = load.AddComponent<BoxCollider>();
        GameObject helipad = Obj("Helipad");
        helipad.transform.position = new Vector3(20, 0, 0);
        helipad.AddComponent<MeshRenderer>();
        Transform pose = Obj("Pose", parent: helipad.transform).transform;
        (pose.localPosition, pose.localEulerAngles, pose.localScale) = (new Vector3(0, 1, 0), new Vector3(0, 45, 0), new Vector3(2, 2, 2));
        helipad.AddComponent<HelipadAnim>();
        Host.Play(0.1f);

        // An untagged object is ignored by the hook.
        hook.gameObject.SendMessage("OnTriggerEnter", Obj("Rock").AddComponent<BoxCollider>());
        Assert.False(Check.Shown("MissionPoint1"));
        hook.gameObject.SendMessage("OnTriggerEnter", loadCollider);
        // A second PickAble object is ignored, so the hook carries one load; picking hides the
        // load's marker.
        hook.gameObject.SendMessage("OnTriggerEnter", Obj("Crate", tag: "PickAble").AddComponent<BoxCollider>());
        Assert.True(Check.Shown("MissionPoint1") && !Check.Shown("MissionPoint2") && !Check.Shown("LoadMarker"));
        hook.transform.position = new Vector3(5, 10, 0);
        // One tick later the load has followed the hook to its new position.
        Host.Play(0.02f);
        Check.Near(hook.transform.position, load.transform.position);

        helipad.SendMessage("OnTriggerEnter", loadCollider);
        // The hook moves away, so the load reaching the pose shows a glide rather than following.
        hook.transform.position = new Vector3(0, 30, 0);
        Host.Play(5.1f);
        // Position, angles and scale all come from Pose; its local scale of 2 sits under the
        // helipad, which is left at its default scale.
        Check.Near(pose.position, load.transform.position);
        Check.NearAngles(pose.eulerAngles, load.transform.eulerAngles);
        Check.Near(pose.localScale, load.transform.localScale);
        Assert.False(manager.levelCompletePanel.activeSelf);
        // The level completes between 5.1 and 7.1 s after the helipad trigger.
        Host.Play(2f);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void TheHelicopterPlacesTheSixRoofsOfLevel7()
    {
        Host.Open();
        GameManager manager = Managers(3);
        Level7Animation site = Obj("RoofSite").AddComponent<Level7Animation>();
        site.gameObject.AddComponent<MeshRenderer>();
        site.parent = Obj("Building").transform;
        site.roof = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            site.roof[i] = Obj("Roof" + i);
            // The marker names count from 1 while roof indexes count from 0, so roof[i] pairs with
            // _Roof(i+1) and _HeliRoof(i+1).
            Obj("_Roof" + (i + 1)).transform.position = new Vector3(i, 10, 0);
            Obj("_HeliRoof" + (i + 1)).transform.position = new Vector3(i, 20, 0);
        }
        Collider heli = Helicopter("vehicleBody", new Vector3(0, 40, -30));
        Host.Play(0.1f);

        site.gameObject.SendMessage("OnTriggerEnter", heli);
        Assert.True(Check.Shown("MissionPoint1") && HelicopterController.landingAuto);
        // The helicopter reaches the first hover point at (0, 20, 0) within about 4 s.
        Host.Play(4.05f);
        Check.Near(new Vector3(0, 20, 0), heli.transform.position);
        Host.Play(2f);
        // Two seconds later the first roof sits at _Roof1's height under Building.
        Check.Near(new Vector3(0, 10, 0), site.roof[0].transform.localPosition);
        Assert.Equal(site.parent, site.roof[0].transform.parent);
        // All six roofs and completion land between 35.85 and 36.05 s after the trigger; the last
        // roof is at _Roof6.
        Host.Play(29.8f);
        Assert.False(manager.levelCompletePanel.activeSelf);
        Host.Play(0.2f);
        Check.Near(new Vector3(5, 10, 0), site.roof[5].transform.localPosition);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }
}
