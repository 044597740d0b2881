// The host's part of the game: it opens the loading scene, which loads GamePlay, and plays level
// 3's excavator site as the player would, printing what the game shows.
using System;
using UnityEngine;

Preferences.Instance.Level = 3;
Host.Scenes["Loading"] = Scenes.Loading;
Host.Scenes["GamePlay"] = Scenes.GamePlay;
Host.Open("Loading");
Loading loading = UnityEngine.Object.FindObjectOfType<Loading>();
while (GameObject.Find("GameManager") == null)
{
    Console.WriteLine($"Loading: {loading.sd.fillAmount * 100:F0}% loaded, {loading.sdReverse.fillAmount * 100:F0}% to go");
    Host.Play(0.5f);
}
Console.WriteLine("GamePlay opened, level " + Preferences.Instance.Level);
Host.Play(Time.fixedDeltaTime);
ExcavatorControl1 excavator = UnityEngine.Object.FindObjectOfType<ExcavatorControl1>();
Console.WriteLine("Progress: " + excavator.progressCount.text);
for (int dump = 1; dump <= 2; dump++)
{
    Scenes.Dig(excavator);
    Console.WriteLine($"Dig {dump}: sand in hand {excavator.sandInhand.activeSelf}, pile scale {excavator.sand.transform.localScale}");
    Scenes.Dump(excavator);
    Host.Play(2.5f);
    Console.WriteLine($"Dump {dump}: progress {excavator.progressCount.text}");
}
Console.WriteLine(GameManager.instance.levelCompletePanel.activeSelf ? "Level complete panel shown" : "Level not complete");
