// Stand-in for Unity's rendering types (renderers, sprites, materials, camera, URP lights and volumes,
// the Tilemaps namespace): not the engine. Nothing is drawn: they only store their values.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        /// <summary>No shader files ship: any name gives one shader object of that name.</summary>
        public static Shader Find(string name) => found.TryGetValue(name, out var s) ? s : found[name] = new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { ["_Color"] = Color.white };
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.floats) floats[kv.Key] = kv.Value;
            foreach (var kv in source.colors) colors[kv.Key] = kv.Value;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var c) ? c : default;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial { get; set; }
        /// <summary>Unity hands out a per-renderer copy; here it is the shared one.</summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() { all.Add(this); }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public Color backgroundColor { get; set; } = Color.black;

        // Plain orthographic maps around the camera's position (rotation ignored); z is the distance in front.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            // The orthographic flag is never read, so this mapping stays orthographic even when it
            // is false, unlike Unity, which projects in perspective then; with orthographicSize 5
            // on a screen 1080 pixels high, k is 108 pixels per world unit.
            Vector3 c = transform.position; float k = Screen.height / (2f * orthographicSize);
            return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position; float k = 2f * orthographicSize / Screen.height;
            return new Vector3((s.x - Screen.width / 2f) * k + c.x, (s.y - Screen.height / 2f) * k + c.y, s.z + c.z);
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent : Object
    {
        public bool active = true;
    }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();
        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
        /// <summary>
        /// The overrides argument is ignored and a second component of the same type is simply
        /// appended, whereas URP's VolumeProfile.Add throws for a type already present and, with
        /// overrides true, turns on every parameter's override.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent, new()
        {
            var c = new T { name = typeof(T).Name };
            components.Add(c);
            return c;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile { get; set; }
        public float weight { get; set; } = 1f;
        public bool isGlobal { get; set; } = true;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class DepthOfField : VolumeComponent { }

    public class Light2D : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float pointLightOuterRadius { get; set; } = 1f;
        public float pointLightInnerRadius { get; set; }
    }
}

// The scripts only name this namespace (a `using`); no tilemap member is called.
namespace UnityEngine.Tilemaps
{
    public class Tilemap : Behaviour { }
}
