using UnityEngine.InputSystem;
using ObjectVolumeController.Input;

namespace ObjectVolumeController.Compatibility
{
    /// <summary>
    /// Contains method wrappers used to access LethalCompanyInputUtils without hard referencing it in other classes
    /// </summary>
    public static class InputUtils_Compat
    {
        // Don't touch
        internal static InputActionAsset Asset => IngameKeybinds.GetAsset();

        /// <summary>
        /// Checked by GUID so InputUtils types are only touched when that mod is loaded.
        /// </summary>
        internal static bool Enabled => Plugin.IsModLoaded("com.rune580.LethalCompanyInputUtils");

        /// <summary>
        /// The InputAction for the VolumeDown keybind
        /// </summary>
        public static InputAction VolumeDownHotkey => IngameKeybinds.Instance.VolumeDownHotkey;

        /// <summary>
        /// The InputAction for the VolumeUp keybind
        /// </summary>
        public static InputAction VolumeUpHotkey => IngameKeybinds.Instance.VolumeUpHotkey;
    }
}
