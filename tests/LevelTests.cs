/*
 * Tests the loading screen, the scripted scenes of levels 1, 4, 8 and 9, the wall rebuild, the
 * four placing sets and two small behaviours. Each test opens a fresh host, builds its objects by
 * name and advances the clock with Host.Play. It acts through trigger and collision messages,
 * direct method calls or button invocations. Timing asserts come in before-and-after pairs that
 * bracket when a delay or tween ends.
 */
using System;
using System.IO;
using System.Reflection;
using Level_8;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class LevelTests
{
    [Fact]
    public void TheLoadingBarsMirrorTheProgressThenGamePlayOpens()
    {
        Host.Open();
        // Time is slowed before loading, so the check one tick later shows Loading resets it to 1.
        Time.timeScale = 0.5f;
        // Registers a builder for the GamePlay scene, so its marker object shows when that scene
        // is opened.
        Host.Scenes["GamePlay"] = () => Obj("GamePlayMarker");
        Scenes.Loading();
        Loading loading = UnityEngine.Object.FindObjectOfType<Loading>();
        Host.Play(0.02f);
        Assert.Equal(1f, Time.timeScale);
        // On start the banner is hidden and the native ad shown.
        Assert.Equal(false, ZalrefenSdk.Instance.BannerShown);
        Assert.Equal(true, ZalrefenSdk.Instance.NativeShown);
        Host.Play(4.6f);
        Assert.InRange(loading.sd.fillAmount, 0.55f, 0.7f);
        // The two bars mirror each other: their fills always add up to 1.
        Assert.Equal(1f, loading.sd.fillAmount + loading.sdReverse.fillAmount, 3);
        Host.Play(2.3f);
        Assert.InRange(loading.sd.fillAmount, 0.9f, 0.999f);
        // At 6.92 s GamePlay is not yet open. By 7.02 s the reverse bar is empty, GamePlay is
        // shown, Loading is gone and the native ad is hidden.
        Assert.False(Check.Shown("GamePlayMarker"));
        Host.Play(0.1f);
        Assert.Equal(0f, loading.sdReverse.fillAmount);
        Assert.True(Check.Shown("GamePlayMarker") && !Check.Shown("Loading"));
        Assert.Equal(false, ZalrefenSdk.Instance.NativeShown);
    }

    [Fact]
    public void TheWorkerAndTheBusinessManShakeHandsForTwoSeconds()
    {
        Host.Open();
        Animator[] people = { Obj("_Constructor").AddComponent<Animator>(), Obj("_BusinessMan").AddComponent<Animator>() };
        foreach (Animator a in people) a.SetBool("Walk", true);
        Level1Animation level = Obj("Level1").AddComponent<Level1Animation>();
        Host.Play(0.02f);
        // Stopping both starts the handshake: Walk off, HandShake on.
        level.StopWorker();
        level.StopBusinessMan();
        foreach (Animator a in people) Assert.True(!a.GetBool("Walk") && a.GetBool("HandShake"));
        // About 2 s later both flags are off.
        Host.Play(2.05f);
        foreach (Animator a in people) Assert.False(a.GetBool("Walk") || a.GetBool("HandShake"));
    }

    [Fact]
    public void Level8PlacesTheHeldGlassInTheNextFrame()
    {
        Host.Open();
        Level8 level = Obj("Level8").AddComponent<Level8>();
        level.Controls = Obj("Controls", false);
        Obj("ControlsHint", parent: level.Controls.transform);
        level.btnplaceglass = Obj("PlaceButton", false);
        Button button = level.btnplaceglass.AddComponent<Button>();
        level.progressbar = Obj("ProgressBar").AddComponent<RectTransform>();
        Transform frame = Obj("Frame0", parent: Obj("Building").transform).transform;
        (frame.position, frame.eulerAngles, frame.localScale) = (new Vector3(1, 2, 3), new Vector3(0, 90, 0), new Vector3(2, 1, 2));
        level.positions = new[] { frame.gameObject, Obj("Frame1") };
        level.positions[1].transform.position = new Vector3(4, 2, 3);
        level.place = new[] { Obj("Glass0"), Obj("Glass1") };
        DropArea area = Obj("DropArea").AddComponent<DropArea>();
        Collider held = Obj("HeldGlass", tag: "Picked").AddComponent<BoxCollider>();
        // The controls appear between 4.9 and 6.1 s. Their hint child is then hidden and the
        // progress bar set to y = -50.
        Host.Play(4.9f);
        Assert.False(level.Controls.activeSelf);
        Host.Play(1.2f);
        Assert.True(level.Controls.activeSelf);
        Assert.False(Check.Shown("ControlsHint"));
        Assert.Equal(-50f, level.progressbar.anchoredPosition.y);

        // Only a collider tagged Picked shows the place button; the untagged rock does not.
        area.gameObject.SendMessage("OnTriggerEnter", Obj("Rock").AddComponent<BoxCollider>());
        Assert.False(level.btnplaceglass.activeSelf);
        area.gameObject.SendMessage("OnTriggerEnter", held);
        Assert.True(level.btnplaceglass.activeSelf);
        // Leaving the drop area hides the button again.
        area.gameObject.SendMessage("OnTriggerExit", held);
        Assert.False(level.btnplaceglass.activeSelf);
        area.gameObject.SendMessage("OnTriggerEnter", held);
        // Placing hides the button and the held glass.
        button.onClick.Invoke();
        Assert.False(level.btnplaceglass.activeSelf || held.gameObject.activeSelf);
        // Half a second later the first glass takes Frame0's parent, position, angles and scale.
        Host.Play(0.55f);
        Transform glass = level.place[0].transform;
        Assert.Equal(frame.parent, glass.parent);
        Check.Near(frame.position, glass.position);
        Check.NearAngles(frame.eulerAngles, glass.eulerAngles);
        Check.Near(frame.localScale, glass.localScale);
        // onClick.Invoke runs the listeners even though the button is now hidden. The second glass
        // goes to the next frame, Frame1.
        button.onClick.Invoke();
        Host.Play(0.55f);
        Check.Near(new Vector3(4, 2, 3), level.place[1].transform.position);
    }

    [Fact]
    public void Level9MovesTheCakeAndCompletes()
    {
        Host.Open();
        GameManager manager = Managers(1);
        GameObject marker = Obj("CakeMarker");
        Animator animator = marker.AddComponent<Animator>();
        MeshRenderer ring = marker.AddComponent<MeshRenderer>();
        Level9Anim level = marker.AddComponent<Level9Anim>();
        level.cake = Obj("Cake").transform;
        level.cakePos = Obj("CakePos").transform;
        (level.cakePos.position, level.cakePos.eulerAngles) = (new Vector3(3, 1, 0), new Vector3(0, 90, 0));
        level.parentL = Obj("Table").transform;
        Host.Play(0.02f);
        // An untagged collider leaves the marker and the human controls as they were.
        marker.SendMessage("OnTriggerEnter", Obj("Dog").AddComponent<BoxCollider>());
        Assert.True(ring.enabled && Check.Shown("HumanControls"));
        // A Player entering stops the marker's animator and ring, hides the human controls and
        // puts the cake under the Table.
        marker.SendMessage("OnTriggerEnter", Obj("Man", tag: "Player").AddComponent<BoxCollider>());
        Assert.False(animator.enabled || ring.enabled || Check.Shown("HumanControls"));
        Assert.Equal(level.parentL, level.cake.parent);
        // The cake reaches CakePos within 2.05 s; completion follows between 2.05 and 4.05 s after
        // the trigger.
        Host.Play(2.05f);
        Check.Near(level.cakePos.position, level.cake.position);
        Check.NearAngles(level.cakePos.eulerAngles, level.cake.eulerAngles);
        Assert.False(manager.levelCompletePanel.activeSelf);
        Host.Play(2f);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void TheWallGrowsBackPieceByPieceWhenABlockArrives()
    {
        Host.Open();
        Managers(2);
        GameObject wall = Obj("Wall");
        MeshRenderer outline = wall.AddComponent<MeshRenderer>();
        Transform[] pieces = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            pieces[i] = Obj("Piece" + i, parent: wall.transform).transform;
            (pieces[i].localPosition, pieces[i].localEulerAngles, pieces[i].localScale) = (new Vector3(i, 0, 0), new Vector3(0, 0, 10), new Vector3(1, 2, 1));
            pieces[i].gameObject.AddComponent<MeshRenderer>().enabled = false;
        }
        wall.AddComponent<MakeWall>();
        Host.Play(0.02f);
        // Start is expected to zero each piece; this checks that its scale, position and angles
        // add up to zero.
        foreach (Transform p in pieces) Check.Near(Vector3.zero, p.localScale + p.localPosition + p.localEulerAngles);

        // An untagged collider leaves the outline on.
        wall.SendMessage("OnTriggerEnter", Obj("Sand").AddComponent<BoxCollider>());
        Assert.True(outline.enabled);
        GameObject block = Obj("Block", tag: "PickAble");
        // A PickAble block hides the outline, loses its tag, shows the mission point and turns on
        // the pieces' renderers.
        wall.SendMessage("OnTriggerEnter", block.AddComponent<BoxCollider>());
        Assert.False(outline.enabled || block.CompareTag("PickAble"));
        Assert.True(Check.Shown("MissionPoint1") && pieces[2].GetComponent<MeshRenderer>().enabled);
        // At 1.32 s the first piece is back to full size while the last is still almost flat, so
        // the pieces grow one after another.
        Host.Play(1.3f);
        Check.Near(new Vector3(1, 2, 1), pieces[0].localScale);
        Assert.InRange(pieces[2].localScale.y, 0f, 0.1f);
        // By 1.82 s every piece has its starting scale, position and angles back, and the block
        // has shrunk to nothing.
        Host.Play(0.5f);
        for (int i = 0; i < 3; i++)
        {
            Check.Near(new Vector3(1, 2, 1), pieces[i].localScale);
            Check.Near(new Vector3(i, 0, 0), pieces[i].localPosition);
            Check.NearAngles(new Vector3(0, 0, 10), pieces[i].localEulerAngles);
        }
        Check.Near(Vector3.zero, block.transform.localScale);
    }

    [Fact]
    public void Level4ParksTheTruckFillsTheAquariumAndCompletes()
    {
        Host.Open();
        Preferences.Instance.Level = 4;
        GameManager manager = Managers(3);
        GameObject truck = Obj("Truck", tag: "Player");
        RCC_CarControllerV3 control = truck.AddComponent<RCC_CarControllerV3>();
        Rigidbody body = truck.AddComponent<Rigidbody>();
        Collider truckBody = Obj("TruckBody", parent: truck.transform, tag: "vehicleBody").AddComponent<BoxCollider>();
        Transform parking = Obj("_TruckParking").transform;
        (parking.localPosition, parking.localEulerAngles) = (new Vector3(10, 0, 5), new Vector3(0, 90, 0));
        Transform door = Obj("_waterTankDoor").transform, water = Obj("_WaterGround").transform, aquarium = Obj("_Level4 - Filling Water").transform;
        water.localPosition = new Vector3(0, -3, 0);
        GameObject[] fish = { Obj("_Fish1"), Obj("_Fish2") };
        Obj("_Pos1F1").transform.position = new Vector3(1, 0, 0);
        Obj("_Pos2F1").transform.position = new Vector3(2, 0, 0);
        ParkingPlace place = Obj("Parking").AddComponent<ParkingPlace>();
        place.water = Obj("WaterFlow").AddComponent<ParticleSystem>();
        Host.Play(0.02f);
        // The water flow starts with emission off.
        Assert.False(place.water.emission.enabled);

        place.gameObject.SendMessage("OnTriggerEnter", truckBody);
        // 0.54 s after the entry the truck is kinematic, out of player control, and the mission
        // point is shown.
        Host.Play(0.52f);
        Assert.True(body.isKinematic && Check.Shown("MissionPoint1") && !control.canControl);
        Host.Play(2.1f);
        // By 2.64 s the truck stands at _TruckParking's pose.
        Check.Near(parking.localPosition, truck.transform.position);
        Check.NearAngles(parking.localEulerAngles, truck.transform.eulerAngles);
        Host.Play(0.9f);
        // By 3.54 s the water flows and the fish are under the aquarium.
        Assert.True(place.water.emission.enabled);
        Assert.Equal(aquarium, fish[0].transform.parent);
        Host.Play(2.6f);
        // By 6.14 s the water has stopped, the door is up at 4.05, the water level has risen from
        // -3 to -1.2, and both fish sit at _Pos2F1.
        Assert.False(place.water.emission.enabled);
        Assert.Equal(4.05f, door.localPosition.y, 3);
        Assert.Equal(-1.2f, water.localPosition.y, 3);
        foreach (GameObject f in fish) Check.Near(new Vector3(2, 0, 0), f.transform.position);
        Host.Play(0.5f);
        // Half a second later both fish are hidden.
        Assert.False(fish[0].activeSelf || fish[1].activeSelf);
        Host.Play(8.8f);
        // The level completes between 15.44 and 15.64 s after the entry.
        Assert.False(manager.levelCompletePanel.activeSelf);
        Host.Play(0.2f);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void FourSetsArePlacedInTurnAndTheLastCompletesTheLevelOnEachPlay()
    {
        // Runs twice, each time after a fresh Host.Open, so state left from one play would show in
        // the second.
        PlaceFourSets();
        PlaceFourSets();
    }

    static void PlaceFourSets()
    {
        Host.Open();
        GameManager manager = Managers(1);
        GameObject placer = Obj("Placer", false);
        GameObject[] parents = { Obj("Set0"), Obj("Set1"), Obj("Set2"), Obj("Set3") };
        PlacingObjects[] sets = new PlacingObjects[4];
        for (int i = 0; i < 4; i++)
        {
            sets[i] = Obj("Placing" + i).AddComponent<PlacingObjects>();
            (sets[i].placingParents, sets[i].placer) = (parents, placer);
            sets[i].placingObjects = new[] { Obj("Piece" + i, parent: parents[i].transform), Obj("Roof" + i, parent: parents[i].transform) };
            sets[i].placingObjectsPositions = new[] { Obj("Spot" + i).transform, Obj("RoofSpot" + i).transform };
            sets[i].placingObjectsPositions[1].position = new Vector3(i, 3, 0);
            sets[i].placingObjectsPositions[1].eulerAngles = new Vector3(0, 30, 0);
        }
        Host.Play(0.02f);
        for (int round = 0; round < 3; round++)
        {
            // Hiding the placer first means the later check shows PlacingNow turned it back on.
            placer.SetActive(false);
            sets[round].PlacingNow();
            Transform[] pieces = { sets[round].placingObjects[0].transform, sets[round].placingObjects[1].transform };
            // Placing unparents the first object and keeps the roof parented.
            Assert.True(pieces[0].parent == null && pieces[1].parent != null);
            Host.Play(2.05f);
            // Within 2.05 s the roof reaches its spot's position and angles.
            Check.Near(new Vector3(round, 3, 0), pieces[1].position);
            Check.NearAngles(new Vector3(0, 30, 0), pieces[1].eulerAngles);
            Assert.True(placer.activeSelf);
            Host.Play(2.5f);
            // By 4.55 s only the next set's parent is shown among sets 1 to 3.
            for (int p = 1; p < 4; p++) Assert.Equal(p == round + 1, parents[p].activeSelf);
        }
        Assert.False(manager.levelCompletePanel.activeSelf);
        // Placing the fourth set completes the level within 2.05 s.
        sets[3].PlacingNow();
        Host.Play(2.05f);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void PickObjectsReportsTheLoaderAndRaycastCheckingLooksUpItsLayer()
    {
        Host.Open();
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Captures console output so PickObjects' messages can be compared.
        Console.SetOut(log);
        GameObject bucket = Obj("Bucket");
        bucket.AddComponent<PickObjects>();
        // The Loader-tagged collision writes "Mission Done"; the untagged one writes "Mission
        // Failed".
        bucket.SendMessage("OnCollisionEnter", new Collision(Obj("Loader", tag: "Loader")));
        bucket.SendMessage("OnCollisionEnter", new Collision(Obj("Rock")));
        // Restores the console before the assert, so a failing assert does not leave output
        // redirected.
        Console.SetOut(console);
        Assert.Equal("Mission Done" + Environment.NewLine + "Mission Failed" + Environment.NewLine, log.ToString());

        RaycastChecking ray = bucket.AddComponent<RaycastChecking>();
        Host.Play(0.02f);
        // Reads the private mask field by reflection once Start has run, and expects 2.
        Assert.Equal(2, typeof(RaycastChecking).GetField("mask", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ray));
    }
}
