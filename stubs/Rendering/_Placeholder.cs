// placeholder until the rendering stand-in lands
namespace UnityEngine { public class Animator : Behaviour { internal static void UpdateAll(float dt) { } } public class Sprite : Object { } }
