// Stand-in for Unity's 2D physics, plain: a Rigidbody2D moves by its velocity each fixed step
// unless kinematic or asleep; colliders are axis-aligned boxes, and overlaps between two
// colliders, one of them with a Rigidbody2D, send OnTriggerEnter2D/Exit2D (either is a trigger)
// or OnCollisionEnter2D to both sides. There is no collision response and no gravity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private Vector2 m_Velocity;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private float m_GravityScale = 1;
        private bool sleeping;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set
            {
                m_Velocity = value;
                sleeping = false;
            }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        /// <summary>
        /// Stored only; Step never reads it, whereas Unity sweeps fast bodies when it is
        /// Continuous.
        /// </summary>
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public void WakeUp()
        {
            sleeping = false;
        }

        public void Sleep()
        {
            sleeping = true;
        }

        /// <summary>
        /// A kinematic body stays put here, unlike Unity, where a kinematic Rigidbody2D still moves
        /// by its velocity.
        /// </summary>
        internal void Move(float dt)
        {
            if (m_IsKinematic || sleeping) return;
            transform.position = transform.position + (Vector3)(m_Velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override Vector2 Size
        {
            get { return m_Size; }
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        public Collider2D collider { get; private set; }
    }

    public class Physics2D
    {
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset()
        {
            contacts.Clear();
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector2 pa = (Vector2)a.transform.position + a.offset, pb = (Vector2)b.transform.position + b.offset;
            // Boxes keep their size whatever the transform's scale or rotation, unlike Unity,
            // where BoxCollider2D bounds follow both.
            return Mathf.Abs(pa.x - pb.x) * 2 <= a.Size.x + b.Size.x && Mathf.Abs(pa.y - pb.y) * 2 <= a.Size.y + b.Size.y;
        }

        internal static void Step()
        {
            // Moves each body once per call by Time.deltaTime; Unity integrates on its fixed
            // timestep and can run several steps or none in a frame.
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) body.Move(Time.deltaTime);

            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    var ra = a.attachedRigidbody;
                    var rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb) continue;
                    if (Overlap(a, b)) now.Add((a, b));
                }
            }
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (pair.Item1 && pair.Item2) Contact(pair.Item1, pair.Item2, "Enter2D");
            }
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                if (pair.Item1.isTrigger || pair.Item2.isTrigger) Contact(pair.Item1, pair.Item2, "Exit2D");
            }
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static void Contact(Collider2D a, Collider2D b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            // OnCollisionExit2D and every Stay2D message are never sent, unlike Unity.
            if (!trigger && phase == "Exit2D") return;
            Notify(a, b, trigger, phase);
            Notify(b, a, trigger, phase);
        }

        private static void Notify(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (!self) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
            {
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (trigger) Host.Send(mb, "OnTrigger" + phase, other);
                    else Host.Send(mb, "OnCollision" + phase, new Collision2D(other));
                }
            }
        }
    }
}
