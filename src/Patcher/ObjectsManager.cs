/*
 * Keeps one shared object per controllable sound type and fills it as the game creates things.
 * Harmony postfixes on GrabbableObject.Start, AutoParentToShip.Awake and StartOfRound.Start hand
 * matching audio sources to Register, which skips types whose config switch is off and applies the
 * current multiplier at once. ChangeVolume, called from the hotkeys, picks a target type, clamps
 * its multiplier, reapplies it to every registered source and saves it. The target is the
 * grabbable type whose registered item the local player holds, else the type owning the registered
 * source nearest the player. The switch delegates read config entries, so ConfigSettings must be
 * bound before any patched method runs.
 */
using GameNetcodeStuff;
using HarmonyLib;
using ObjectVolumeController.AudioPlayers;
using ObjectVolumeController.Config;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectVolumeController.Patcher
{
    /// <summary>
    /// Harmony postfixes register each type's sources; the hotkeys change the held type, else the nearest.
    /// </summary>
    [HarmonyPatch]
    public static class ObjectsManager
    {
        /// <summary>
        /// Upper bound for a type's multiplier in ChangeVolume. For example, a Boombox with game
        /// volume 0.5 never goes above 0.5 × 1.2 = 0.6.
        /// </summary>
        public static float maxVolumeMultiplier = 1.2f;

        public static AudioPlayerGrabbable boombox = new AudioPlayerGrabbable("Boombox");
        public static AudioPlayerGrabbable walkman = new AudioPlayerGrabbable("Walkman");
        public static AudioPlayerPlaceable recordPlayer = new AudioPlayerPlaceable("RecordPlayer");
        public static AudioPlayerPlaceable television = new AudioPlayerPlaceable("Television");
        public static AudioPlayerPlaceable shipSpeaker = new AudioPlayerPlaceable("ShipSpeaker");
        public static AudioPlayerPlaceable discoBall = new AudioPlayerPlaceable("DiscoBall");
        public static AudioPlayerPlaceable shower = new AudioPlayerPlaceable("Shower");
        public static AudioPlayerPlaceable romanticTable = new AudioPlayerPlaceable("RomanticTable");

        /// <summary>
        /// These types are matched by item name on registration, and GetTarget checks them first,
        /// in this order, for the held item.
        /// </summary>
        private static readonly AudioPlayerGrabbable[] grabbables = { boombox, walkman };
        /// <summary>
        /// RegisterFurniture matches these by name. The ship speaker is in neither array and has
        /// its own postfix.
        /// </summary>
        private static readonly AudioPlayerPlaceable[] furniture = { recordPlayer, television, discoBall, shower, romanticTable };

        /// <summary>
        /// Holds each type's config switch, read at registration time. Its keys are also the full
        /// list that GetTarget searches for the nearest source.
        /// </summary>
        public static Dictionary<AudioPlayerTypeBase, Func<bool>> audioPlayers = new Dictionary<AudioPlayerTypeBase, Func<bool>>
        {
            { boombox, () => ConfigSettings.enableVolumeControllerBoombox.Value },
            { walkman, () => ConfigSettings.enableVolumeControllerWalkman.Value },
            { recordPlayer, () => ConfigSettings.enableVolumeControllerRecordPlayer.Value },
            { television, () => ConfigSettings.enableVolumeControllerTv.Value },
            { shipSpeaker, () => ConfigSettings.enableVolumeControllerShipSpeaker.Value },
            { discoBall, () => ConfigSettings.enableVolumeControllerDisco.Value },
            { shower, () => ConfigSettings.enableVolumeControllerShower.Value },
            { romanticTable, () => ConfigSettings.enableVolumeControllerRomanticTable.Value },
        };

        [HarmonyPatch(typeof(GrabbableObject), nameof(GrabbableObject.Start)), HarmonyPostfix]
        private static void RegisterItem(GrabbableObject __instance)
        {
            foreach (AudioPlayerGrabbable audioPlayer in grabbables)
            {
                // The && keeps Register from running unless the name matches exactly. The item is
                // recorded only when Register accepted it, so a held item of a switched-off type
                // is never a target.
                if (__instance.itemProperties.itemName == audioPlayer.name && Register(audioPlayer, __instance.GetComponentsInChildren<AudioSource>()))
                    audioPlayer.items.Add(__instance);
            }
        }

        [HarmonyPatch(typeof(AutoParentToShip), "Awake"), HarmonyPostfix]
        private static void RegisterFurniture(AutoParentToShip __instance)
        {
            foreach (AudioPlayerPlaceable audioPlayer in furniture)
            {
                // This is a substring test, so a name with extra text around the type's name still
                // matches. The return value is ignored because furniture is never looked up as a
                // held item.
                if (__instance.name.Contains(audioPlayer.name))
                    Register(audioPlayer, __instance.GetComponentsInChildren<AudioSource>());
            }
        }

        [HarmonyPatch(typeof(StartOfRound), "Start"), HarmonyPostfix]
        private static void RegisterShipSpeaker(StartOfRound __instance)
        {
            Register(shipSpeaker, new[] { __instance.speakerAudioSource });
        }

        private static bool Register(AudioPlayerTypeBase audioPlayer, AudioSource[] audioSources)
        {
            // A switched-off type gets no sources, so its objects keep the game's volume and are
            // never picked as nearest.
            if (!audioPlayers[audioPlayer]())
                return false;

            foreach (AudioSource audioSource in audioSources)
            {
                // The first source with a non-zero volume sets the type's default. Later sources
                // with other volumes are scaled from that same default.
                if (audioPlayer.defaultVolume == 0f)
                    audioPlayer.defaultVolume = audioSource.volume;

                // There is no duplicate check: registering the same source twice lists it twice.
                audioPlayer.audioSources.Add(audioSource);
            }

            // Applies the existing multiplier, possibly one loaded from saved preferences, to the
            // newly added sources as well.
            audioPlayer.UpdateVolumes();
            return true;
        }

        public static void ChangeVolume(float change)
        {
            AudioPlayerTypeBase target = GetTarget();
            if (target == null)
                return;

            // Example with a step of 0.1: a boombox at 0.8 pressed up six times reaches 1.4, which
            // clamps to 1.2; one down then gives 1.1, so its volume is 0.5 × 1.1 = 0.55. Ten downs
            // from 0.8 stop at 0.
            target.currentVolumeMultiplier = Mathf.Clamp(target.currentVolumeMultiplier + change, 0f, maxVolumeMultiplier);
            target.UpdateVolumes();
            // Saved on every step, so the value survives to the next start, when Plugin loads
            // preferences.
            target.SavePreferences();

            Plugin.Log(target.name + " volume multiplier: " + target.currentVolumeMultiplier);
        }

        private static AudioPlayerTypeBase GetTarget()
        {
            // With no round object yet there is no player to measure from, so nothing changes.
            if (StartOfRound.Instance == null)
                return null;

            PlayerControllerB player = StartOfRound.Instance.localPlayerController;

            // A held item of an enabled grabbable type wins even when another source is nearer.
            foreach (AudioPlayerGrabbable audioPlayer in grabbables)
            {
                if (audioPlayer.items.Contains(player.currentlyHeldObjectServer))
                    return audioPlayer;
            }

            AudioPlayerTypeBase nearest = null;
            float nearestDistance = float.MaxValue;

            foreach (AudioPlayerTypeBase audioPlayer in audioPlayers.Keys)
            {
                foreach (AudioSource audioSource in audioPlayer.audioSources)
                {
                    // A null or destroyed source gets MaxValue, since Unity's == treats a
                    // destroyed object as null. The strict comparison below never accepts
                    // MaxValue.
                    float distance = audioSource != null ? Vector3.Distance(audioSource.transform.position, player.transform.position) : float.MaxValue;
                    // The comparison is strict, so on equal distances the source seen first keeps
                    // the win.
                    if (distance < nearestDistance)
                    {
                        nearest = audioPlayer;
                        nearestDistance = distance;
                    }
                }
            }

            // Null when no enabled type has a live registered source; ChangeVolume then does
            // nothing.
            return nearest;
        }
    }
}
