// The host: loads the plugin as BepInEx 5 does, then plays the game's part.
using BepInEx.Bootstrap;
using GameNetcodeStuff;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

// BepInEx: the chainloader lists the plugins it found, then creates each on a new GameObject.
Chainloader.PluginInfos["com.rune580.LethalCompanyInputUtils"] = new BepInEx.PluginInfo();
new GameObject("BepInEx_Manager").AddComponent<ObjectVolumeController.Plugin>();

// The game: the ship with its speaker, five pieces of furniture and two items, ten apart, each at its own volume.
PlayerControllerB player = new GameObject("Player").AddComponent<PlayerControllerB>();
(string name, float volume)[] objects = { ("ShipSpeaker", 0.7f), ("RecordPlayer", 0.6f), ("Television", 0.5f), ("DiscoBall", 0.4f), ("Shower", 0.3f), ("RomanticTable", 0.2f), ("Boombox", 0.5f), ("Walkman", 0.6f) };
GameObject[] gameObjects = objects.Select((spawned, i) =>
{
    GameObject gameObject = new GameObject(spawned.name);
    gameObject.transform.position = new Vector3 { x = 10f * i };
    AudioSource audioSource = gameObject.AddComponent<AudioSource>();
    audioSource.volume = spawned.volume;
    if (i == 0)
    {
        StartOfRound startOfRound = gameObject.AddComponent<StartOfRound>();
        startOfRound.speakerAudioSource = audioSource;
        startOfRound.localPlayerController = player;
    }
    else if (i < 6)
        gameObject.AddComponent<AutoParentToShip>();
    else
        gameObject.AddComponent<GrabbableObject>().itemProperties = new Item { itemName = spawned.name };
    return gameObject;
}).ToArray();
foreach (GameObject gameObject in gameObjects)
    gameObject.SendMessage("Start");

if (args.Length > 0)
{
    GameObject target = gameObjects.First(gameObject => gameObject.name.Equals(args[0], StringComparison.OrdinalIgnoreCase));
    player.currentlyHeldObjectServer = target.GetComponentsInChildren<GrabbableObject>().FirstOrDefault();
    if (player.currentlyHeldObjectServer == null)
        player.transform.position = new Vector3 { x = target.transform.position.x + 1f };
    foreach (string key in args.Skip(1))
        InputSystem.Press(key == "up" ? "<Keyboard>/equals" : "<Keyboard>/minus");
}

foreach (GameObject gameObject in gameObjects)
    Console.WriteLine(gameObject.name + ": " + gameObject.GetComponentsInChildren<AudioSource>()[0].volume.ToString("0.000", CultureInfo.InvariantCulture));
