// placeholder until the Input System stand-in lands
namespace UnityEngine.InputSystem { public static partial class InputSystem { public static void FrameUpdate() { } } }
