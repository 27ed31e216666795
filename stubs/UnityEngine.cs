// Stand-in for the Unity engine (UnityEngine): not Unity, a plain replacement holding only the members that the game's
// scripts call, so that they build and run here. Host.cs plays its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        internal float Length => (float)Math.Sqrt(x * x + y * y + z * z);
        internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public Vector3 normalized => Length > 1e-5f ? this / Length : zero;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).Length;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 way = target - current;
            return way.Length <= maxDistanceDelta ? target : current + way.normalized * maxDistanceDelta;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        internal float x, y, z, w;

        internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        internal Quaternion Inverse => new Quaternion(-x, -y, -z, w);

        internal static Quaternion AngleAxis(float radians, Vector3 axis)
        {
            Vector3 a = axis.normalized * (float)Math.Sin(radians / 2);
            return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(radians / 2));
        }

        // Unity's order: z, then x, then y, in degrees.
        internal static Quaternion Euler(Vector3 e) => AngleAxis(e.y * Mathf.Deg2Rad, new Vector3(0, 1, 0))
            * AngleAxis(e.x * Mathf.Deg2Rad, new Vector3(1, 0, 0)) * AngleAxis(e.z * Mathf.Deg2Rad, new Vector3(0, 0, 1));

        internal Vector3 EulerAngles
        {
            get
            {
                float pitch = (float)Math.Asin(Math.Clamp(-2 * (y * z - w * x), -1, 1));
                float yaw = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                float roll = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
        }

        static float Degrees(float radians) => ((radians / Mathf.Deg2Rad) % 360 + 360) % 360;

        internal static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return Euler(new Vector3(-(float)Math.Asin(f.y) / Mathf.Deg2Rad, (float)Math.Atan2(f.x, f.z) / Mathf.Deg2Rad, 0));
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        internal static float time, unscaledTime;
    }

    public static class Random
    {
        internal static System.Random generator = new System.Random(1);

        public static int Range(int min, int max) => generator.Next(min, max);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3((float)generator.NextDouble() * 2 - 1, (float)generator.NextDouble() * 2 - 1, (float)generator.NextDouble() * 2 - 1);
                    if (v.Length <= 1)
                        return v;
                }
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Draws nothing here; Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary, which Reset clears, and Save writes nothing; Unity
        /// keeps them on disk between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void Save() { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum ForceMode { Force, Impulse }
    public enum RigidbodyConstraints { None, FreezeRotation, FreezeAll }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }
        internal virtual bool Dead => destroyed;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.Dead;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, position, rotation);
        public static void Destroy(Object obj, float t = 0) => Host.pending.Add((obj, Time.time + t));
    }

    public class AudioClip : Object { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { owner = this });
            Host.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        internal bool ActiveInHierarchy => active && (transform.parent == null || transform.parent.gameObject.ActiveInHierarchy);

        /// <summary>
        /// Deactivating sends no OnDisable here, and a behaviour that has not yet woken waits for
        /// the next Frame for Awake; Unity sends OnDisable and runs Awake at once.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = ActiveInHierarchy;
            active = value;
            Host.routines.RemoveAll(r => !r.owner.gameObject.ActiveInHierarchy);
            if (!was && ActiveInHierarchy)
                foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>().Where(b => b.awoken && b.enabled && b.gameObject.ActiveInHierarchy))
                    Host.Send(b, "OnEnable");
        }

        public bool CompareTag(string other) => tag == other;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { owner = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
                received |= Host.Send(b, methodName, value);
            // With no receiver this throws here; Unity only logs an error.
            if (!received && options == SendMessageOptions.RequireReceiver)
                throw new InvalidOperationException("SendMessage " + methodName + " has no receiver on " + name);
        }

        /// <summary>
        /// Matches the whole name only; Unity also reads a name containing slashes as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && o.ActiveInHierarchy);
        /// <summary>
        /// An undefined tag simply finds nothing here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.ActiveInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;

        internal override bool Dead => destroyed || owner.destroyed;
        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        public override string name { get => owner.name; set => owner.name = value; }

        public bool CompareTag(string other) => owner.CompareTag(other);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => owner.components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            owner.SendMessage(methodName, value, options);

        // After Instantiate copied the fields: what must not be shared with the original.
        internal virtual void Copied() { }
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 local;
        internal Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 localPosition { get => local; set => local = value; }
        public Vector3 localEulerAngles { get => localRotation.EulerAngles; set => localRotation = Quaternion.Euler(value); }

        /// <summary>
        /// Parent scale is ignored: position combines only the parents' positions and rotations,
        /// while Unity also scales local positions by each parent's scale.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + parentTransform.rotation * local;
            set => local = parentTransform == null ? value : parentTransform.rotation.Inverse * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : parentTransform.rotation.Inverse * value;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform GetChild(int index) => children[index];
        public Transform FindChild(string childName) => children.FirstOrDefault(c => c && c.name == childName);
        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            if ((worldPosition - position).Length > 1e-5f)
                rotation = Quaternion.LookRotation(worldPosition - position);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void RotateAround(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Turning a behaviour off sends no OnDisable here, unlike Unity.
            set
            {
                bool was = isEnabled;
                isEnabled = value;
                if (value && !was)
                    OnEnabled();
            }
        }

        internal virtual void OnEnabled() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal override void OnEnabled()
        {
            if (awoken && gameObject.ActiveInHierarchy)
                Host.Send(this, "OnEnable");
        }

        /// <summary>
        /// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Host.Start(new Host.Routine { owner = this, steps = routine });

        public void StartCoroutine(string methodName) => Host.Start(new Host.Routine
        {
            owner = this,
            name = methodName,
            steps = (IEnumerator)Host.Method(GetType(), methodName).Invoke(this, null)
        });

        public void StopCoroutine(string methodName) => Host.routines.RemoveAll(r => r.owner == this && r.name == methodName);

        public static void print(object message) => Console.WriteLine(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        internal virtual Vector3 Extents => Vector3.zero;
        /// <summary>
        /// Every collider is tested as an axis-aligned box around its rotated center. The extents
        /// do not turn with the object, and a sphere is treated as its bounding cube, unlike
        /// Unity's exact shapes.
        /// </summary>
        internal Vector3 Min => transform.position + transform.rotation * center - Extents;
        internal Vector3 Max => transform.position + transform.rotation * center + Extents;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 Extents => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Extents => new Vector3(radius, radius, radius);
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public float mass = 1;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        internal Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity = velocity + force / mass * (mode == ForceMode.Impulse ? 1 : Host.FixedStep);

        // The force points away from a centre lowered by upwardsModifier and fades to nothing at radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0)
        {
            float distance = Vector3.Distance(transform.position, explosionPosition);
            if (distance < explosionRadius)
                AddForce((transform.position - explosionPosition + new Vector3(0, upwardsModifier, 0)).normalized * explosionForce * (1 - distance / explosionRadius));
        }
    }

    public static class Physics
    {
        // The nearest enabled collider along the ray, leaving out those that hold its origin (slab test on the boxes).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in Host.Colliders())
            {
                float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
                float[] min = { c.Min.x, c.Min.y, c.Min.z }, max = { c.Max.x, c.Max.y, c.Max.z };
                float enter = 0, exit = float.MaxValue;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    inside &= o[i] >= min[i] && o[i] <= max[i];
                    if (Math.Abs(dir[i]) < 1e-6f)
                    {
                        if (o[i] < min[i] || o[i] > max[i])
                            exit = -1;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.transform = c.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        string state = "";

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out bool value) && value;
        /// <summary>
        /// A trigger here stays set until it is overwritten; Unity resets it once a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// layerIndex is ignored: one state serves every layer, unlike Unity's per-layer state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
        internal override void Copied() => parameters = new Dictionary<string, bool>(parameters);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Plays no sound, and isPlaying stays true until Stop; Unity clears it when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
