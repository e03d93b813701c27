// Stand-in for the game's classes that the plugin patches or reads, and for ES3 (Easy Save 3), which keeps
// "key=value" lines in SaveFile.es3 in the working directory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GameNetcodeStuff;
using UnityEngine;

public class Item
{
    public string itemName;
}

public class GrabbableObject : MonoBehaviour
{
    public Item itemProperties;

    public virtual void Start() { }
}

// On each piece of the ship's furniture.
public class AutoParentToShip : MonoBehaviour
{
    private void Awake() { }
}

public class StartOfRound : MonoBehaviour
{
    public static StartOfRound Instance { get; private set; }

    public AudioSource speakerAudioSource;
    public PlayerControllerB localPlayerController;

    private void Awake() => Instance = this;

    private void Start() { }
}

namespace GameNetcodeStuff
{
    public class PlayerControllerB : MonoBehaviour
    {
        public GrabbableObject currentlyHeldObjectServer;
    }
}

public static class ES3
{
    private const string FilePath = "SaveFile.es3";

    private static Dictionary<string, string> Read() => File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]) : new Dictionary<string, string>();

    private static void Edit(Action<Dictionary<string, string>> change)
    {
        Dictionary<string, string> keys = Read();
        change(keys);
        File.WriteAllLines(FilePath, keys.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static void Save<T>(string key, T value) => Edit(keys => keys[key] = Convert.ToString(value, CultureInfo.InvariantCulture));

    // Throws where the stored value doesn't read as T.
    public static T Load<T>(string key, T defaultValue) => Read().TryGetValue(key, out string value) ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

    public static void DeleteKey(string key) => Edit(keys => keys.Remove(key));
}
