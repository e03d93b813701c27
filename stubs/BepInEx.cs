// Stand-in for BepInEx 5, the mod loader. Its config file does the real work, as the plugin parses it: BepInEx's
// layout, in BepInEx/config/<GUID>.cfg under the working directory, keeping the keys that nothing bound.
using BepInEx.Configuration;
using BepInEx.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) => (this.GUID, this.Name, this.Version) = (GUID, Name, Version);

        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        /// <summary>
        /// Both arguments are dropped here. BepInEx keeps the GUID and flags and uses them to order
        /// and check plugin loading.
        /// </summary>
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    public class PluginInfo { }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", metadata.GUID + ".cfg"), metadata);
        }

        public ConfigFile Config { get; }

        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        // Filled by the host with the plugins it found, before it creates them.
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition
    {
        public readonly string Section, Key;

        public ConfigDefinition(string section, string key) => (Section, Key) = (section, key);
    }

    public abstract class ConfigEntryBase
    {
        protected ConfigEntryBase(ConfigDefinition definition, object defaultValue, string description)
        {
            (Definition, Description) = (definition, description);
            DefaultValue = BoxedValue = defaultValue;
        }

        public ConfigDefinition Definition { get; }
        public object DefaultValue { get; }
        public string Description { get; }
        public object BoxedValue { get; set; }

        internal static string Serialize(object value) => value is bool flag ? (flag ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Convert.ChangeType throws on text it can't parse. BepInEx instead logs a warning and
        /// keeps the current value.
        /// </summary>
        internal void Deserialize(string text) => BoxedValue = Convert.ChangeType(text, DefaultValue.GetType(), CultureInfo.InvariantCulture);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        internal ConfigEntry(ConfigDefinition definition, T defaultValue, string description) : base(definition, defaultValue, description) { }

        /// <summary>
        /// The setter here only stores the value. BepInEx's setter also applies the entry's
        /// acceptable-value limits, raises SettingChanged and, by default, saves the file.
        /// </summary>
        public T Value { get => (T)BoxedValue; set => BoxedValue = value; }
    }

    public class ConfigFile
    {
        private readonly BepInPlugin owner;
        private readonly List<ConfigEntryBase> entries = new List<ConfigEntryBase>();
        // Values read from the file for keys that nothing bound.
        private readonly Dictionary<(string section, string key), string> orphans = new Dictionary<(string, string), string>();

        public ConfigFile(string configPath, BepInPlugin ownerMetadata)
        {
            (ConfigFilePath, owner) = (Path.GetFullPath(configPath), ownerMetadata);
            if (File.Exists(ConfigFilePath))
                Reload();
        }

        public string ConfigFilePath { get; }

        /// <summary>
        /// Takes the value stored for the section and key, else the default, and saves the file.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            ConfigEntry<T> entry = new ConfigEntry<T>(new ConfigDefinition(section, key), defaultValue, description);
            // A repeated Bind of the same section and key adds a second entry here, whereas
            // BepInEx returns the entry already bound.
            if (orphans.Remove((section, key), out string stored))
                entry.Deserialize(stored);
            entries.Add(entry);
            Save();
            return entry;
        }

        public void Reload()
        {
            orphans.Clear();
            string section = "";
            foreach (string line in File.ReadAllLines(ConfigFilePath).Select(line => line.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && line.Contains("="))
                {
                    string key = line.Substring(0, line.IndexOf('=')).Trim(), value = line.Substring(line.IndexOf('=') + 1).Trim();
                    ConfigEntryBase entry = entries.Find(bound => bound.Definition.Section == section && bound.Definition.Key == key);
                    if (entry != null)
                        entry.Deserialize(value);
                    else
                        orphans[(section, key)] = value;
                }
            }
        }

        public void Save()
        {
            List<string> lines = new List<string> { $"## Settings file was created by plugin {owner.Name} v{owner.Version}", $"## Plugin GUID: {owner.GUID}", "" };
            foreach (string section in entries.Select(entry => entry.Definition.Section).Concat(orphans.Keys.Select(orphan => orphan.section)).Distinct().OrderBy(name => name, StringComparer.Ordinal))
            {
                lines.Add($"[{section}]");
                foreach (ConfigEntryBase entry in entries.Where(entry => entry.Definition.Section == section))
                    lines.AddRange(new[] { "", "## " + entry.Description, "# Setting type: " + entry.DefaultValue.GetType().Name, "# Default value: " + ConfigEntryBase.Serialize(entry.DefaultValue), $"{entry.Definition.Key} = {ConfigEntryBase.Serialize(entry.BoxedValue)}" });
                foreach (var orphan in orphans.Where(orphan => orphan.Key.section == section))
                    lines.AddRange(new[] { "", $"{orphan.Key.key} = {orphan.Value}" });
                lines.Add("");
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllLines(ConfigFilePath, lines);
        }
    }
}
