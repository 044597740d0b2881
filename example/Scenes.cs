using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the game's scenes hold, built as Unity would load them, and the player's part on the
/// excavator: the hand control opened and closed and the contacts that physics would report.
/// </summary>
public static class Scenes
{
    public static GameObject Obj(string name, bool active = true, Transform parent = null, string tag = "Untagged")
    {
        GameObject g = new GameObject(name) { tag = tag };
        g.SetActive(active);
        g.transform.parent = parent;
        return g;
    }

    public static void Loading()
    {
        Loading loading = Obj("Loading").AddComponent<Loading>();
        loading.sd = Obj("LoadingBar").AddComponent<Image>();
        loading.sd.fillAmount = 0;
        loading.sdReverse = Obj("LoadingBarReverse").AddComponent<Image>();
    }

    public static void GamePlay()
    {
        Managers(1);
        Excavator();
    }

    /// <summary>The GameManager with its two panels, and the MissionAI with its points, the first shown.</summary>
    public static GameManager Managers(int missionPoints)
    {
        GameManager manager = Obj("GameManager").AddComponent<GameManager>();
        manager.levelCompletePanel = Obj("LevelCompletePanel", false);
        manager.gameOverPanel = Obj("GameOverPanel", false);
        MissionAI mission = Obj("MissionAI").AddComponent<MissionAI>();
        mission.humanControls = Obj("HumanControls");
        mission.missionPoints = new GameObject[missionPoints];
        for (int i = 0; i < missionPoints; i++) mission.missionPoints[i] = Obj("MissionPoint" + i, i == 0);
        return manager;
    }

    /// <summary>Level 3's excavator site: the excavator and its joints, the sand pile, the Box and the progress bar.</summary>
    public static ExcavatorControl1 Excavator()
    {
        ExcavatorControl1 e = Obj("Excavator").AddComponent<ExcavatorControl1>();
        e.body = Obj("Body", parent: e.transform).transform;
        e.lBow = Obj("Boom", parent: e.body).transform;
        e.arm = Obj("Arm", parent: e.lBow).transform;
        e.hand = Obj("Hand", parent: e.arm).transform;
        e.hand.localEulerAngles = new Vector3(0, 0, -60);
        (e.minBody, e.maxBody, e.minLBow, e.maxLBow) = (-90, 90, -30, 30);
        (e.minArm, e.maxArm, e.minHand, e.maxHand) = (-40, 40, -60, 0);
        e.sand = Obj("Sand", tag: "PickAble");
        e.sand.AddComponent<BoxCollider>();
        e.sand.transform.localScale = new Vector3(4, 4, 4);
        e.sandInhand = Obj("SandInHand", false, e.hand);
        e.sandParticles = Obj("SandParticles", false);
        e.redTrans = new Material { name = "Red" };
        e.greenTran = new Material { name = "Green" };
        GameObject box = Obj("Box");
        box.AddComponent<BoxCollider>();
        box.AddComponent<MeshRenderer>().material = e.redTrans;
        e.rainParitcles = Obj("Rain", false);
        e.progressBar = Obj("ProgressBar", false);
        e.progressCount = Obj("ProgressText", parent: e.progressBar.transform).AddComponent<Text>();
        e.fillImage = Obj("ProgressFill", parent: e.progressBar.transform).AddComponent<Image>();
        e.fillImage.fillAmount = 0;
        e.level3UpcomingObjects = Obj("Level3Upcoming");
        return e;
    }

    /// <summary>Opens the hand until a pick is armed.</summary>
    public static void OpenHand(ExcavatorControl1 e)
    {
        e.StateHand = 1;
        for (int tick = 0; tick < 100 && !e.pickNow; tick++) Host.Play(Time.fixedDeltaTime);
        e.StateHand = 0;
    }

    /// <summary>Closes the hand past -50, where it drops what it holds.</summary>
    public static void CloseHand(ExcavatorControl1 e)
    {
        e.StateHand = -1;
        Host.Play(1f);
        e.StateHand = 0;
    }

    /// <summary>Opens the hand, then the bucket touches the sand.</summary>
    public static void Dig(ExcavatorControl1 e)
    {
        OpenHand(e);
        e.gameObject.SendMessage("OnTriggerStay", e.sand.GetComponent<Collider>());
        Host.Play(0.5f);
    }

    /// <summary>Closes the hand over the Box to dump.</summary>
    public static void Dump(ExcavatorControl1 e)
    {
        Collider box = GameObject.Find("Box").GetComponent<Collider>();
        e.gameObject.SendMessage("OnTriggerStay", box);
        CloseHand(e);
        e.gameObject.SendMessage("OnTriggerExit", box);
    }
}
