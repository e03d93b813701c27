/*
 * Holds a named group of audio sources that share one volume multiplier, applies that multiplier
 * to the sources, and stores and restores it under a key built from the name.
 */
using ObjectVolumeController.Patcher;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectVolumeController.AudioPlayers
{
    public abstract class AudioPlayerTypeBase
    {
        public List<AudioSource> audioSources = new List<AudioSource>();

        public string name = "default";
        public float defaultVolume = 0f;
        public float currentVolumeMultiplier = 0.8f;

        public AudioPlayerTypeBase(string name)
        {
            this.name = name;
        }

        public void UpdateVolumes()
        {
            // Each live source gets the multiplier, clamped to
            // 0..ObjectsManager.maxVolumeMultiplier, times defaultVolume; for example 0.8 × 0.5
            // gives 0.4 when the maximum is at least 0.8.
            for (int i = 0; i < audioSources.Count; i++)
            {
                if (audioSources[i] != null) //Is in scene yet
                    audioSources[i].volume = Mathf.Clamp(currentVolumeMultiplier, 0f, ObjectsManager.maxVolumeMultiplier) * defaultVolume;
            }
        }

        public void SavePreferences()
        {
            // A null or empty name gives no usable key, so nothing is stored.
            if (string.IsNullOrEmpty(name))
                return;

            ES3.Save("ObjectVolumeController.Volume." + name, currentVolumeMultiplier);
        }

        public void LoadPreferences()
        {
            if (string.IsNullOrEmpty(name))
                return;

            // If loading throws, the stored key is deleted and currentVolumeMultiplier keeps the
            // value it already had.
            try
            {
                currentVolumeMultiplier = ES3.Load("ObjectVolumeController.Volume." + name, 0.8f);
            }
            catch
            {
                ES3.DeleteKey("ObjectVolumeController.Volume." + name);
            }
        }
    }
}
