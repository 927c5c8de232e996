// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, Collision2D, Physics2D): not the engine.
// Bodies move by their velocity each fixed step; colliders that start, keep or stop overlapping get the
// trigger/collision messages. There is no solver: colliders never push each other apart.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> all = new List<Rigidbody2D>();
        Vector2 force;
        public Rigidbody2D() { all.Add(this); }

        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float gravityScale { get; set; } = 1f;
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        /// <summary>Kinematic bodies also get collision (not only trigger) contacts with kinematic and static ones.</summary>
        public bool useFullKinematicContacts { get; set; }

        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) velocity += f / mass; else force += f;
        }

        internal bool Live => !destroyed && simulated && gameObject != null && gameObject.activeInHierarchy;

        // Box2D's order: forces and gravity change velocity, damping scales it, then the position moves.
        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { velocity = Vector2.zero; force = Vector2.zero; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                Vector2 v = velocity + (Physics2D.gravity * gravityScale + force / mass) * dt;
                velocity = v * (1f / (1f + dt * drag));
            }
            force = Vector2.zero;
            Vector3 p = transform.position;
            transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        internal static readonly List<Collider2D> all = new List<Collider2D>();
        protected Collider2D() { all.Add(this); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>Turning a collider off ends its contacts at once (their exit messages are sent), as Unity does.</summary>
        public new bool enabled
        {
            get => base.enabled;
            set { bool was = base.enabled; base.enabled = value; if (was && !value) Physics2D.EndContacts(this); }
        }

        public Bounds bounds { get { Shape(out var c, out var h, out _); return new Bounds(c, new Vector3(h.x * 2, h.y * 2, 0)); } }
        public bool IsTouching(Collider2D other) => !ReferenceEquals(other, null) && Physics2D.Touching(this, other);

        internal Vector2 Center => transform.TransformPoint(offset);
        internal Vector2 AbsScale { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
        /// <summary>World centre and half extents; radius is negative for a box.</summary>
        internal abstract void Shape(out Vector2 center, out Vector2 half, out float radius);
        internal bool Live
        {
            get
            {
                if (destroyed || !base.enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
                var rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override void Shape(out Vector2 center, out Vector2 half, out float radius)
        {
            // The half extents use only the absolute scale, never the transform's rotation, so a
            // box here always stays axis-aligned; in Unity, a BoxCollider2D turns with its
            // transform.
            center = Center; half = Vector2.Scale(size, AbsScale) * 0.5f; radius = -1;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override void Shape(out Vector2 center, out Vector2 half, out float r)
        {
            var s = AbsScale; center = Center; r = radius * Mathf.Max(s.x, s.y); half = new Vector2(r, r);
        }
    }

    /// <summary>What a script's OnCollision…2D gets: the other side as collider/rigidbody, its own as otherCollider/otherRigidbody.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody { get; }
        public Rigidbody2D otherRigidbody { get; }
        /// <summary>
        /// Only the two colliders and their bodies are filled in; Unity's Collision2D also carries
        /// contact points and relative velocity, which this stub never works out.
        /// </summary>
        internal Collision2D(Collider2D other, Collider2D self)
        {
            collider = other; otherCollider = self; rigidbody = other.attachedRigidbody; otherRigidbody = self.attachedRigidbody;
        }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        sealed class Contact { public Collider2D a, b; public bool trigger; }
        static readonly List<Contact> contacts = new List<Contact>();

        struct Body { public Collider2D c; public Rigidbody2D rb; public Vector2 center, half; public float r; }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            var hits = new List<Collider2D>();
            foreach (var c in Colliders())
            {
                if (c.isTrigger && !queriesHitTriggers) continue;
                c.Shape(out var center, out var half, out float r);
                if (r >= 0 ? (center - point).sqrMagnitude <= (r + radius) * (r + radius) : CircleBox(point, radius, center, half)) hits.Add(c);
            }
            return hits.ToArray();
        }

        static List<Collider2D> Colliders()
        {
            Collider2D.all.RemoveAll(c => c.destroyed);
            return Collider2D.all.Where(c => c.Live).ToList();
        }

        static bool CircleBox(Vector2 p, float r, Vector2 center, Vector2 half)
        {
            var closest = new Vector2(Mathf.Clamp(p.x, center.x - half.x, center.x + half.x), Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));
            return (closest - p).sqrMagnitude <= r * r;
        }

        static bool Overlap(in Body a, in Body b)
        {
            if (a.r >= 0 && b.r >= 0) return (a.center - b.center).sqrMagnitude <= (a.r + b.r) * (a.r + b.r);
            if (a.r >= 0) return CircleBox(a.center, a.r, b.center, b.half);
            if (b.r >= 0) return CircleBox(b.center, b.r, a.center, a.half);
            return Mathf.Abs(a.center.x - b.center.x) <= a.half.x + b.half.x && Mathf.Abs(a.center.y - b.center.y) <= a.half.y + b.half.y;
        }

        // As in Unity: a pair needs a moving body on one side; colliders of one body ignore each other; collision
        // (non-trigger) contacts need a dynamic body unless a kinematic one asks for full kinematic contacts.
        static bool Interacts(in Body a, in Body b, out bool trigger)
        {
            trigger = a.c.isTrigger || b.c.isTrigger;
            if (a.rb != null && ReferenceEquals(a.rb, b.rb)) return false;
            bool movingA = a.rb != null && a.rb.bodyType != RigidbodyType2D.Static, movingB = b.rb != null && b.rb.bodyType != RigidbodyType2D.Static;
            if (!movingA && !movingB) return false;
            if (trigger) return true;
            bool dyn = a.rb?.bodyType == RigidbodyType2D.Dynamic || b.rb?.bodyType == RigidbodyType2D.Dynamic;
            return dyn || (movingA && a.rb.useFullKinematicContacts) || (movingB && b.rb.useFullKinematicContacts);
        }

        static Contact Find(Collider2D a, Collider2D b) => contacts.FirstOrDefault(k =>
            (ReferenceEquals(k.a, a) && ReferenceEquals(k.b, b)) || (ReferenceEquals(k.a, b) && ReferenceEquals(k.b, a)));

        internal static bool Touching(Collider2D a, Collider2D b) => Find(a, b) != null;

        internal static void EndContacts(Collider2D c)
        {
            foreach (var k in contacts.Where(k => ReferenceEquals(k.a, c) || ReferenceEquals(k.b, c)).ToList())
                if (contacts.Remove(k)) Notify(k, "Exit");
        }

        /// <summary>One fixed step: moves the bodies, then sends enter/exit/stay messages for overlaps that changed or held.</summary>
        internal static void Step(float dt)
        {
            Rigidbody2D.all.RemoveAll(r => r.destroyed);
            foreach (var rb in Rigidbody2D.all.ToList()) if (rb.Live) rb.Integrate(dt);

            var bodies = Colliders().Select(c =>
            {
                c.Shape(out var center, out var half, out float r);
                var rb = c.attachedRigidbody;
                return new Body { c = c, rb = rb != null && rb.Live ? rb : null, center = center, half = half, r = r };
            }).ToList();

            var now = new List<Contact>();
            for (int i = 0; i < bodies.Count; i++)
                for (int j = i + 1; j < bodies.Count; j++)
                    if (Interacts(bodies[i], bodies[j], out bool trigger) && Overlap(bodies[i], bodies[j]))
                        now.Add(new Contact { a = bodies[i].c, b = bodies[j].c, trigger = trigger });

            foreach (var k in contacts.ToList())
                if (!now.Any(n => (ReferenceEquals(n.a, k.a) && ReferenceEquals(n.b, k.b)) || (ReferenceEquals(n.a, k.b) && ReferenceEquals(n.b, k.a))))
                    if (contacts.Remove(k)) Notify(k, "Exit");

            var held = new List<Contact>();
            foreach (var n in now)
            {
                var k = Find(n.a, n.b);
                if (k != null) { held.Add(k); continue; }
                if (!n.a.Live || !n.b.Live) continue; // switched off by an earlier message this step
                contacts.Add(n);
                Notify(n, "Enter");
            }
            foreach (var k in held) if (contacts.Contains(k)) Notify(k, "Stay");
        }

        static void Notify(Contact k, string phase)
        {
            string message = (k.trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            Deliver(k.a, k.b, message, k.trigger);
            Deliver(k.b, k.a, message, k.trigger);
        }

        // Unity sends these to disabled scripts too (so they can enable themselves), on the collider's object and its body's.
        static void Deliver(Collider2D self, Collider2D other, string message, bool trigger)
        {
            object arg = trigger ? other : new Collision2D(other, self);
            SendTo(self.gameObject, message, arg);
            var rb = self.attachedRigidbody;
            if (rb != null && !ReferenceEquals(rb.gameObject, self.gameObject)) SendTo(rb.gameObject, message, arg);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, message, arg);
        }
    }
}
