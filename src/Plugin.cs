/*
 * BepInEx creates this component at load. Awake binds config, loads each type's saved multiplier
 * and wires the hotkeys when InputUtils is present. Only then does it apply the Harmony patches,
 * so the registration postfixes find config and multipliers ready.
 */
using BepInEx;
using HarmonyLib;
using ObjectVolumeController.AudioPlayers;
using ObjectVolumeController.Compatibility;
using ObjectVolumeController.Config;
using ObjectVolumeController.Patcher;

namespace ObjectVolumeController
{
    /// <summary>
    /// Entry point that BepInEx creates on load.
    /// </summary>
    [BepInPlugin(PluginInfo.PLUGIN_GUID, PluginInfo.PLUGIN_NAME, PluginInfo.PLUGIN_VERSION)]
    [BepInDependency("com.rune580.LethalCompanyInputUtils", BepInDependency.DependencyFlags.SoftDependency)]
    public class Plugin : BaseUnityPlugin
    {
        public static Plugin instance;

        private readonly Harmony harmony = new Harmony(PluginInfo.PLUGIN_GUID);

        private void Awake()
        {
            // Set first because Log reads it; a Log call before Awake would fail on null.
            instance = this;

            ConfigSettings.BindConfigSettings();

            foreach (AudioPlayerTypeBase audioPlayer in ObjectsManager.audioPlayers.Keys)
                audioPlayer.LoadPreferences();

            if (InputUtils_Compat.Enabled)
            {
                // Both keys step by the configured amount, with down using its negation. Nothing
                // is hooked without InputUtils, so there are no hotkeys in that case.
                InputUtils_Compat.VolumeUpHotkey.performed += context => ObjectsManager.ChangeVolume(ConfigSettings.volumeIncrementMultiplier);
                InputUtils_Compat.VolumeDownHotkey.performed += context => ObjectsManager.ChangeVolume(-ConfigSettings.volumeIncrementMultiplier);
            }

            harmony.PatchAll();

            Log(PluginInfo.PLUGIN_NAME + " " + PluginInfo.PLUGIN_VERSION + " loaded");
        }

        public static void Log(string message) => instance.Logger.LogInfo(message);

        public static bool IsModLoaded(string guid) => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey(guid);
    }
}
