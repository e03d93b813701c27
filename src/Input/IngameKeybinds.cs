using LethalCompanyInputUtils.Api;
using UnityEngine.InputSystem;

namespace ObjectVolumeController.Input
{
    /// <summary>
    /// The two rebindable hotkeys; only touched through InputUtils_Compat, when that mod is loaded.
    /// </summary>
    public class IngameKeybinds : LcInputActions
    {
        public static readonly IngameKeybinds Instance = new IngameKeybinds();

        public static InputActionAsset GetAsset() => Instance.Asset;

        [InputAction("<Keyboard>/minus", Name = "Volume Down")]
        public InputAction VolumeDownHotkey { get; set; }

        [InputAction("<Keyboard>/equals", Name = "Volume Up")]
        public InputAction VolumeUpHotkey { get; set; }
    }
}
