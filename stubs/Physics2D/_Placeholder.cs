// placeholder until the physics stand-in lands
namespace UnityEngine { public static class Physics2D { internal static void Step(float dt) { } } }
