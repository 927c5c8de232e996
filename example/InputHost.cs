// The host's hands on the input devices: turns "press Interact" into a press of whatever control the
// player's current scheme binds Interact to now (so a rebind changes which key works).
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

public static class InputHost
{
    static PlayerInput Player => PlayerInput.all.FirstOrDefault(p => p && p.isActiveAndEnabled);

    /// <summary>A control path as given ("&lt;Keyboard&gt;/e"), or the bound control of the player's action of that name.</summary>
    static string Resolve(string what)
    {
        if (what.StartsWith("<")) return what;
        InputAction action = Player?.actions?.FindAction(what, false);
        return action == null ? null : InputSystem.PathForAction(action);
    }

    public static bool Press(string what)
    {
        string path = Resolve(what);
        if (path == null) return false;
        InputSystem.Press(path);
        return true;
    }

    public static void Release(string what)
    {
        string path = Resolve(what);
        if (path != null) InputSystem.Release(path);
    }

    /// <summary>Holds the Move action at a direction: keys for the keyboard scheme, the stick otherwise.</summary>
    public static void Move(Vector2 v)
    {
        var player = Player;
        if (player == null) return;
        InputAction move = player.actions.FindAction("Move", false);
        if (player.currentControlScheme != "KeyboardMouse")
        {
            InputSystem.SetValue("<Gamepad>/leftStick", v);
            return;
        }
        void Key(string part, bool down)
        {
            string path = InputSystem.PathForAction(move, null, part);
            if (down) InputSystem.Press(path); else InputSystem.Release(path);
        }
        Key("right", v.x > 0.1f); Key("left", v.x < -0.1f); Key("up", v.y > 0.1f); Key("down", v.y < -0.1f);
    }

    /// <summary>Points the mouse (from the screen's centre) or the right stick for the reply wheel.</summary>
    public static void Aim(Vector2 v)
    {
        if (Player != null && Player.currentControlScheme != "KeyboardMouse")
            InputSystem.SetValue("<Gamepad>/rightStick", v);
        else
            InputSystem.SetValue("<Mouse>/position", new Vector2(Screen.width / 2f + v.x * Screen.height / 2f, Screen.height / 2f + v.y * Screen.height / 2f));
    }
}
