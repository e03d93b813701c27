// Stand-in for Unity's Input System package: actions bound to a key's path, and InputSystem.Press, which
// plays a key press in place of a keyboard by firing performed of each action bound to that path.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> all = new List<InputAction>();

        public InputAction(string binding)
        {
            this.binding = binding;
            all.Add(this);
        }

        public string binding { get; }

        public event Action<CallbackContext> performed;

        internal void Perform() => performed?.Invoke(new CallbackContext());

        public struct CallbackContext { }
    }

    public class InputActionAsset { }

    public static class InputSystem
    {
        public static void Press(string bindingPath) => InputAction.all.FindAll(action => action.binding == bindingPath).ForEach(action => action.Perform());
    }
}
