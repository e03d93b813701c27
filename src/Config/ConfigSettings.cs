/*
 * Binds the plugin's BepInEx settings, keeps a registry of them and prunes stale sections and keys
 * from the config file. BindConfigSettings binds each entry through AddConfigEntry, which records
 * it in currentConfigEntries by key. It then clamps the volume increment and calls
 * TryRemoveOldConfigSettings last. That pass reads the registry to learn which sections and keys
 * are current, edits the file's text, writes it back and reloads the ConfigFile. Pruning therefore
 * depends on every entry having been registered first.
 */
using BepInEx.Configuration;
using System.Collections.Generic;
using System.IO;
using BepInEx;

namespace ObjectVolumeController.Config
{
    public static class ConfigSettings 
    {
        /// <summary>
        /// Keyed by entry key alone, so two entries with the same key in different sections cannot
        /// both be registered.
        /// </summary>
        public static Dictionary<string, ConfigEntryBase> currentConfigEntries = new Dictionary<string, ConfigEntryBase>();

        public static ConfigEntry<bool> enableVolumeControllerBoombox;
        public static ConfigEntry<bool> enableVolumeControllerRecordPlayer;
        public static ConfigEntry<bool> enableVolumeControllerTv;
        public static ConfigEntry<bool> enableVolumeControllerShipSpeaker;
        public static ConfigEntry<bool> enableVolumeControllerWalkman;
        public static ConfigEntry<bool> enableVolumeControllerDisco;
        public static ConfigEntry<bool> enableVolumeControllerShower;
        public static ConfigEntry<bool> enableVolumeControllerRomanticTable;


        /// <summary>
        /// Clamped to 1..100 by BindConfigSettings; volumeIncrementMultiplier divides it by 100, so
        /// 10 gives 0.1.
        /// </summary>
        public static ConfigEntry<int> volumeIncrement;

        // Increment multiplier
        public static float volumeIncrementMultiplier { get => volumeIncrement.Value / 100f; }

        public static void BindConfigSettings()
        {
            Plugin.Log("BindingConfigs");

            // Bind returns the entry for this section and key, and AddConfigEntry registers it
            // before it is stored in the field.
            volumeIncrement = AddConfigEntry(Plugin.instance.Config.Bind("Audio",
                                                                         "VolumeIncrement",
                                                                         10,
                                                                         "Volume increment when changing volume."));

            enableVolumeControllerBoombox = AddConfigEntry(Plugin.instance.Config.Bind("Audio",
                                                                         "EnableVolumeControllerBoombox",
                                                                         true,
                                                                         "Enable volume control for the Boombox."));
            
            enableVolumeControllerRecordPlayer = AddConfigEntry(Plugin.instance.Config.Bind("Audio", 
                                                                         "EnableVolumeControllerRecordPlayer",
                                                                         true,
                                                                         "Enable volume control for the Record Player.")); 

            enableVolumeControllerTv = AddConfigEntry(Plugin.instance.Config.Bind("Audio", 
                                                                         "EnableVolumeControllerTv",
                                                                         true,
                                                                         "Enable volume control for the TV.")); 

            enableVolumeControllerShipSpeaker = AddConfigEntry(Plugin.instance.Config.Bind("Audio", 
                                                         "EnableVolumeControllerShipSpeaker",
                                                         true,
                                                         "Enable volume control for the Ship Speaker."));

            enableVolumeControllerWalkman = AddConfigEntry(Plugin.instance.Config.Bind("Audio", 
                                                                                        "EnableVolumeControllerWalkman",
                                                                                        true,
                                                                                        "[Lootable Music Tapes] Enable volume control for the Walkman. Only applies if the related mod is enabled."));
            
            // Toggles in the Others section default to off, those in Audio to on.
            enableVolumeControllerDisco = AddConfigEntry(Plugin.instance.Config.Bind("Others", 
                                                                         "EnableVolumeControllerDisco",
                                                                         false,
                                                                         "Enable volume control for the Disco."));
            
            enableVolumeControllerShower = AddConfigEntry(Plugin.instance.Config.Bind("Others", 
                                                                         "EnableVolumeControllerShower",
                                                                         false,
                                                                         "Enable volume control for the Shower."));
            
            // The key kept in the file is this string, not the field name, so pruning matches on
            // "EnableVolumeControllerRomanticTableCandles".
            enableVolumeControllerRomanticTable = AddConfigEntry(Plugin.instance.Config.Bind("Others",
                                                                                     "EnableVolumeControllerRomanticTableCandles",
                                                                                     false,
                                                                                     "Enable volume control for the Candles on the Romantic Table."));

            // An out-of-range value read from the file is pulled to the nearest bound and saved,
            // e.g. 0 becomes 1 and 250 becomes 100; values already in range are not rewritten.
            if(volumeIncrement.Value < 1)
            {
                volumeIncrement.Value = 1;
                Plugin.instance.Config.Save();
            }
            else if (volumeIncrement.Value > 100)
            {
                volumeIncrement.Value = 100;
                Plugin.instance.Config.Save();
            }

            // Runs after every Bind above, since anything not yet registered would be treated as
            // stale.
            TryRemoveOldConfigSettings();
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present, so calling BindConfigSettings a
        /// second time fails at the first entry.
        /// </summary>
        public static ConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
        {
            currentConfigEntries.Add(configEntry.Definition.Key, configEntry);
            return configEntry;
        }

        /// <summary>
        /// Drops sections and keys from the config file that no registered entry uses, working on
        /// the raw text rather than through BepInEx.
        /// </summary>
        public static void TryRemoveOldConfigSettings()
        {
            //Getting valid config sections and keys
            HashSet<string> currentSections = new HashSet<string>();
            HashSet<string> currentKeys = new HashSet<string>();

            // Sections and keys are collected separately, so a key counts as valid if any
            // registered entry in any section uses it.
            foreach (ConfigEntryBase entry in currentConfigEntries.Values)
            {
                currentSections.Add(entry.Definition.Section);
                currentKeys.Add(entry.Definition.Key);
            }

            // Any exception inside is swallowed; one thrown before WriteAllText leaves the file
            // unchanged.
            try
            {
                ConfigFile configFile = Plugin.instance.Config;

                //Read bepinex config file
                string path = configFile.ConfigFilePath;

                // Without a file there is nothing to prune and the method returns without changes.
                if (File.Exists(path))
                {
                    string file = File.ReadAllText(path);

                    // The lines only locate text; every removal is applied to the whole-file
                    // string, usually at the first occurrence found by IndexOf.
                    string[] lines = File.ReadAllLines(path);

                    string currentSection = "";

                    for (int i = 0; i < lines.Length; i++)
                    {
                        lines[i] = lines[i].Replace("\n", "");

                        if (lines[i].Length <= 0)
                            continue;

                        //Read Section
                        if (lines[i].StartsWith("["))
                        {
                            // When a new header appears, an unregistered previous section is cut
                            // from its own header up to the first occurrence of this header line.
                            if(currentSection != "")
                            {
                                if (!currentSections.Contains(currentSection)) //Section is empty or its invalid
                                {
                                    //Removing now empty section
                                    currentSection = "[" + currentSection + "]";
                                    int sectionIndex = file.IndexOf(currentSection);
                                    int lineIndex = file.IndexOf(lines[i]);
                                    file = file.Remove(sectionIndex, lineIndex - sectionIndex);
                                }
                            }

                            // "[Audio]" becomes "Audio", the form stored in currentSections.
                            currentSection = lines[i].Replace("[", "").Replace("]", "").Trim();
                        }
                        else if (currentSection != "") //Read Key
                        {
                            //Entry
                            if (i <= lines.Length - 4 && lines[i].StartsWith("##"))
                            {
                                int lastCommentLine = 1;

                                // Consecutive lines longer than three characters belong to the
                                // block; the last of them is taken as the "key = value" line.
                                while (i + lastCommentLine < lines.Length && lines[i + lastCommentLine].Length > 3)
                                    lastCommentLine++;

                                if (currentSections.Contains(currentSection))
                                {
                                    int valueIndex = lines[i + lastCommentLine - 1].IndexOf("=");
                                    // The key ends one character before '=', dropping the space
                                    // BepInEx writes there; "VolumeIncrement = 10" has '=' at
                                    // index 16, giving Substring(0, 15) = "VolumeIncrement".
                                    string keyName = lines[i + lastCommentLine - 1].Substring(0, valueIndex - 1);

                                    // Entries in unregistered sections are not removed here,
                                    // because the whole section is removed at the next header or
                                    // at the end.
                                    if (!currentKeys.Contains(keyName))
                                    {
                                        //Removing bad entry from file
                                        int entryIndex = file.IndexOf(lines[i]);
                                        // The removal runs from the "##" line to the end of the
                                        // key line, taking the block's comment lines with it.
                                        int lineIndex = file.IndexOf(lines[i + lastCommentLine - 1]) + lines[i + lastCommentLine - 1].Length;
                                        file = file.Remove(entryIndex, lineIndex - entryIndex);
                                    }
                                }

                                // Moves i to the block's last line so the loop resumes after it.
                                i += lastCommentLine - 1;
                            }
                            else
                            {
                                // Any other line longer than three characters inside a section is
                                // blanked, and so is every identical piece of text elsewhere in
                                // the file.
                                if (lines[i].Length > 3)
                                    file = file.Replace(lines[i], "");
                            }
                        }
                    }

                    // The final section has no following header, so if it is unregistered it is
                    // removed from its header to the end of the file.
                    if (!currentSections.Contains(currentSection)) //Section is empty or its invalid
                    {
                        //Removing last empty section
                        currentSection = "[" + currentSection + "]";
                        int sectionIndex = file.IndexOf(currentSection);
                        file = file.Remove(sectionIndex, file.Length - sectionIndex);
                    }

                    // Removals leave runs of blank lines; collapses them to at most one blank
                    // line, with either line ending.
                    while (file.Contains("\n\n\n") || file.Contains("\r\n\r\n\r\n"))
                        file = file.Replace("\n\n\n", "\n\n").Replace("\r\n\r\n\r\n", "\r\n\r\n");

                    File.WriteAllText(path, file);

                    // Reloading makes the in-memory ConfigFile match the rewritten text.
                    configFile.Reload();
                }
            }
            catch { }
        }

    }
}
