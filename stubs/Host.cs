// Stand-in for the Unity engine's player loop: not Unity. It holds the one scene and plays its frames on a virtual
// clock, as the engine would for the game's scripts: Awake, OnEnable, Start, trigger and collision messages, Update,
// agents and bodies, coroutines, LateUpdate, then what was destroyed. Tests and the example call Reset, Frame and Play.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float time)> pending = new List<(Object, float)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static string sceneName;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static int frameCount;

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator steps;
            public float until;
            public bool realtime;
            public int frame;
        }

        // A new, empty scene of that name: no objects, the clock at zero, time running, no saved preferences.
        public static void Reset(string scene = "Game")
        {
            LoadScene(scene);
            pending.Clear();
            touching.Clear();
            PlayerPrefs.ints.Clear();
            ConsoliAds.Instance.asked.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Random.generator = new System.Random(1);
        }

        // Plays frames of frameLength for the given seconds of unscaled time.
        public static void Play(float seconds, float frameLength = FixedStep)
        {
            for (float played = 0; played < seconds - 1e-4f; played += frameLength)
                Frame(frameLength);
        }

        public static void Frame(float seconds = FixedStep)
        {
            frameCount++;
            Time.unscaledTime += seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;

            // Awake and OnEnable run here at the start of the next Frame for whatever was created
            // or added since; Unity runs them as the object is created or the component is added.
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
                if (b.enabled)
                    Send(b, "OnEnable");
            }
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            Touch();
            // No FixedUpdate or OnDisable message is ever sent here, unlike Unity.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started))
                Send(b, "Update");
            Move();
            foreach (Routine r in routines.ToList())
                if (routines.Contains(r) && frameCount > r.frame && (r.realtime ? Time.unscaledTime : Time.time) >= r.until - 1e-5f)
                    Step(r);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.enabled && b.started))
                Send(b, "LateUpdate");
            foreach (var p in pending.Where(p => p.time <= Time.time + 1e-5f).ToList())
            {
                pending.Remove(p);
                DestroyNow(p.target);
            }
        }

        static List<T> Active<T>() => objects.Where(o => o.ActiveInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        // Each Behaviours() call is a snapshot: those destroyed or made inactive since are skipped as it is walked.
        static IEnumerable<MonoBehaviour> Behaviours() => Active<MonoBehaviour>().Where(b => b && b.gameObject.ActiveInHierarchy);

        internal static List<Collider> Colliders() => Active<Collider>().Where(c => c.enabled).ToList();

        static GameObject Root(Component c) => c.transform.parent == null ? c.gameObject : Root(c.transform.parent);

        static bool Overlap(Collider a, Collider b) =>
            a.Min.x <= b.Max.x && b.Min.x <= a.Max.x && a.Min.y <= b.Max.y && b.Min.y <= a.Max.y && a.Min.z <= b.Max.z && b.Min.z <= a.Max.z;

        // Pairs that begin, go on or stop touching get OnTrigger... (one is a trigger) or OnCollision... messages.
        static void Touch()
        {
            List<Collider> colliders = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in colliders)
                foreach (Collider b in colliders)
                    if (a.id < b.id && Root(a) != Root(b) && Overlap(a, b))
                        now.Add((a, b));
            foreach (var pair in now)
                Contact(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)))
                Contact(pair, "Exit");
            touching = now;
        }

        static void Contact((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (self && other)
                    foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        Send(b, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? other : new Collision { gameObject = other.gameObject });
        }

        // Agents walk straight to their destination; bodies that are not kinematic or frozen drift with their velocity.
        static void Move()
        {
            foreach (NavMeshAgent agent in Active<NavMeshAgent>())
            {
                if (!agent.enabled || agent.stopped || agent.destination == null)
                    continue;
                Transform t = agent.transform;
                Vector3 target = agent.destination.Value;
                if (Vector3.Distance(t.position, target) <= agent.stoppingDistance)
                    continue;
                if (agent.updateRotation)
                    t.LookAt(new Vector3(target.x, t.position.y, target.z));
                t.position = Vector3.MoveTowards(t.position, target, agent.speed * Time.deltaTime);
            }
            // useGravity is ignored here and bodies pass through colliders, unlike Unity's
            // Rigidbody.
            foreach (Rigidbody body in Active<Rigidbody>())
                if (body && !body.isKinematic && body.constraints != RigidbodyConstraints.FreezeAll)
                    body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
        }

        internal static void Start(Routine r)
        {
            routines.Add(r);
            Step(r);
        }

        // Runs a coroutine to its next yield; it ends with its object destroyed or made inactive.
        static void Step(Routine r)
        {
            if (!r.owner || !r.owner.gameObject.ActiveInHierarchy || !r.steps.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frameCount;
            object wait = r.steps.Current;
            r.realtime = wait is WaitForSecondsRealtime;
            r.until = wait is WaitForSeconds w ? Time.time + w.seconds
                : wait is WaitForSecondsRealtime rw ? Time.unscaledTime + rw.seconds : 0;
        }

        internal static MethodInfo Method(Type type, string name) =>
            type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name);

        // Calls the named method, private ones included, as the engine's messages do; false when there is none.
        internal static bool Send(MonoBehaviour b, string name, object value = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null || !b)
                return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }

        internal static void DestroyNow(Object target)
        {
            target.destroyed = true;
            if (target is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject o = (GameObject)target;
            foreach (Transform child in o.transform)
                DestroyNow(child.gameObject);
            o.transform.parent = null;
            objects.Remove(o);
        }

        internal static void LoadScene(string name)
        {
            foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(o);
            routines.Clear();
            sceneName = name;
        }

        // Instantiate: a copy of the object with its children and components; references inside point inside the copy.
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Unity copies serialized fields only and runs Awake inside Instantiate. Here every
            // instance field is copied, private ones included, and the copy wakes on the next
            // Frame. A field holding anything other than an engine object, or an array or list of
            // them, stays shared with the original unless Copied replaces it.
            var map = new Dictionary<Object, Object>();
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                ((Component)pair.Value).Copied();
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Skip(1))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.owner = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parent = copy.transform;
                t.local = child.local;
                t.localRotation = child.localRotation;
            }
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
