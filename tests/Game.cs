/*
 * Holds the shared approximate asserts and the tests for the parking mission steps and the
 * game-over trigger. Both tests build their scene with Host.Open and Managers and fire trigger
 * callbacks through SendMessage.
 */
using System;
using UnityEngine;
using Xunit;
using static Scenes;

// The tests share the stand-in's one scene and clock.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Check
{
    /// <summary>
    /// Positions count as equal within 0.01 units of distance.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");

    /// <summary>
    /// Compares each axis modulo 360. C#'s % keeps the dividend's sign, so +540 keeps the value
    /// positive before the second %, and -180 centres it. For example, d = -359.95 gives 180.05 →
    /// 0.05, which passes; d = 350 gives -10, which fails.
    /// </summary>
    public static void NearAngles(Vector3 expected, Vector3 actual)
    {
        foreach (float d in new[] { actual.x - expected.x, actual.y - expected.y, actual.z - expected.z })
            Assert.True(Math.Abs((d % 360 + 540) % 360 - 180) < 0.1f, $"expected {expected}, got {actual}");
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this is false for an object that is hidden
    /// or absent.
    /// </summary>
    public static bool Shown(string name) => GameObject.Find(name) != null;
}

public class GameTests
{
    [Fact]
    public void MissionStepsShowTheNextPointAndTheLastCompletesTheLevel()
    {
        Host.Open();
        Preferences.Instance.Level = 1;
        GameManager manager = Managers(2);
        ParkingPlace parking = Obj("Parking").AddComponent<ParkingPlace>();
        GameObject truck = Obj("Truck");
        Rigidbody body = truck.AddComponent<Rigidbody>();
        Collider collider = Obj("TruckBody", parent: truck.transform, tag: "vehicleBody").AddComponent<BoxCollider>();
        Host.Play(0.1f);

        // The first parking entry freezes the truck between 0.4 and 0.6 s later: kinematic, no
        // gravity, all motion locked. The next mission point is then shown.
        parking.gameObject.SendMessage("OnTriggerEnter", collider);
        Host.Play(0.4f);
        Assert.False(body.isKinematic);
        Assert.False(Check.Shown("MissionPoint1"));
        Host.Play(0.2f);
        Assert.True(body.isKinematic && !body.useGravity);
        Assert.Equal(RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ, body.constraints);
        Assert.True(Check.Shown("MissionPoint1"));
        Assert.False(manager.levelCompletePanel.activeSelf);

        // A second entry completes the level within 0.6 s.
        parking.gameObject.SendMessage("OnTriggerEnter", collider);
        Host.Play(0.6f);
        Assert.True(manager.levelCompletePanel.activeSelf);
    }

    [Fact]
    public void TheGameOverTriggerEndsTheGameForPlayersAndVehiclesOnly()
    {
        Host.Open();
        GameManager manager = Managers(1);
        GameObject water = Obj("Water");
        water.AddComponent<GameOver>();
        // The panel is hidden before each tag so every tag is judged alone. Only Player,
        // MainPlayer and vehicleBody end the game.
        foreach (string tag in new[] { "Untagged", "PickAble", "Player", "MainPlayer", "vehicleBody" })
        {
            manager.gameOverPanel.SetActive(false);
            water.SendMessage("OnTriggerEnter", Obj(tag, tag: tag).AddComponent<BoxCollider>());
            Assert.Equal(tag != "Untagged" && tag != "PickAble", manager.gameOverPanel.activeSelf);
        }
        Assert.False(manager.levelCompletePanel.activeSelf);
    }
}
