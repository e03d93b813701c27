// Stand-in for LethalCompanyInputUtils, the mod that lets other mods declare rebindable keys: a class of
// keybinds gets an InputAction for each of its properties that has an InputAction attribute.
using System;
using System.Reflection;
using UnityEngine.InputSystem;

namespace LethalCompanyInputUtils.Api
{
    [AttributeUsage(AttributeTargets.Property)]
    public class InputActionAttribute : Attribute
    {
        public InputActionAttribute(string kbmPath)
        {
            KbmPath = kbmPath;
        }

        public string KbmPath { get; }
        public string Name { get; set; }
    }

    public abstract class LcInputActions
    {
        protected LcInputActions()
        {
            foreach (PropertyInfo property in GetType().GetProperties())
            {
                InputActionAttribute attribute = property.GetCustomAttribute<InputActionAttribute>();
                if (attribute != null)
                    property.SetValue(this, new InputAction(attribute.KbmPath));
            }
        }

        public InputActionAsset Asset { get; } = new InputActionAsset();
    }
}
