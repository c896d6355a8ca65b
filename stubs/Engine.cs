// Plain stand-in for the Unity engine's player loop; not the real engine. It also holds the few
// members that the host and the tests need and Unity lacks: register a level builder, make a
// prefab, run frames, put in touches, list what is on screen, begin afresh, and say where
// PlayerPrefs are saved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        const float frameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<GameObject, float>> pendingDestroys = new List<KeyValuePair<GameObject, float>>();
        static readonly Dictionary<int, Action> levels = new Dictionary<int, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static string playerPrefsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "UnityStandIn", "PlayerPrefs.txt");
        static int holding;
        static long phase;
        static float time;
        static float fixedAccumulator;
        internal static int? pendingLevel;

        /// <summary>Where PlayerPrefs are kept; setting it reads that file.</summary>
        public static string PlayerPrefsPath
        {
            get { return playerPrefsPath; }
            set
            {
                playerPrefsPath = value;
                PlayerPrefs.Load();
            }
        }

        /// <summary>The builder of level <paramref name="index"/>, run when the level loads.</summary>
        public static void RegisterLevel(int index, Action build) { levels[index] = build; }

        /// <summary>Takes an object tree out of the scene as a template for Instantiate.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            foreach (GameObject g in Tree(root))
            {
                g.isPrefab = true;
                objects.Remove(g);
            }
            return root;
        }

        /// <summary>Everything on screen as of the last frame.</summary>
        public static IEnumerable<Renderer> VisibleRenderers() { return LiveComponents<Renderer>().Where(r => r.isVisible).ToList(); }

        public static void RunSeconds(float seconds)
        {
            for (int i = (int)Math.Round(seconds / frameTime); i > 0; i--)
            {
                Frame();
            }
        }

        /// <summary>Destroys every object, persistent ones too, and forgets levels, time and pending work.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList())
            {
                DestroyNow(g);
            }
            coroutines.Clear();
            pendingDestroys.Clear();
            levels.Clear();
            touching.Clear();
            pendingLevel = null;
            time = 0f;
            fixedAccumulator = 0f;
            Time.timeScale = 1f;
            Time.deltaTime = 0f;
            AudioListener.volume = 1f;
            Input.touches = new Touch[0];
            Application.loadedLevel = -1;
        }

        /// <summary>One frame of 1/60 s with the given touches in Input.touches.</summary>
        public static void Frame(params Touch[] touches)
        {
            Input.touches = touches;
            long frameStart = ++phase;
            // Each frame lasts exactly 1/60 s of game time scaled by Time.timeScale, unlike Unity,
            // where deltaTime follows the real time each frame took.
            Time.deltaTime = frameTime * Time.timeScale;
            time += Time.deltaTime;
            foreach (AudioSource source in LiveComponents<AudioSource>())
            {
                source.Advance(Time.deltaTime);
            }

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                RunStarts();
                CallAll("FixedUpdate");
                foreach (Rigidbody body in LiveComponents<Rigidbody>().Where(b => !b.isKinematic))
                {
                    body.Step(Time.fixedDeltaTime);
                }
                CheckTriggers();
                long fixedPhase = ++phase;
                Resume(c => c.waitingOn is WaitForFixedUpdate && c.waitStamp < fixedPhase);
            }

            RunStarts();
            CallAll("Update");
            Resume(c => c.waitStamp < frameStart && (c.waitingOn is WaitForSeconds ? time >= c.resumeTime : !(c.waitingOn is YieldInstruction)));
            CallAll("LateUpdate");
            UpdateVisibility();
            long endPhase = ++phase;
            Resume(c => c.waitingOn is WaitForEndOfFrame && c.waitStamp < endPhase);
            FlushDestroys();
            Input.touches = new Touch[0];
            if (pendingLevel.HasValue)
            {
                LoadLevelNow(pendingLevel.Value);
            }

            foreach (AudioSource source in LiveComponents<AudioSource>())
            {
                source.Mix();
            }
        }

        static void LoadLevelNow(int index)
        {
            pendingLevel = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToList())
            {
                DestroyNow(g);
            }
            Application.loadedLevel = index;
            // Awake is held back until the builder returns, so public fields are set first, as a scene file would.
            holding++;
            try
            {
                levels[index]();
            }
            finally
            {
                holding--;
            }
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList())
            {
                Refresh(g);
            }
            FlushDestroys();
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy).ToList(); }

        internal static IEnumerable<T> LiveComponents<T>() where T : Component
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();
        }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
            {
                foreach (GameObject g in Tree(child.gameObject))
                {
                    yield return g;
                }
            }
        }

        internal static void Add(GameObject g, Component component)
        {
            component.gameObject = g;
            g.components.Add(component);
            if (component is Transform)
            {
                objects.Add(g);
            }
        }

        /// <summary>Brings each component of the tree to life (Awake, OnEnable) or out of it (OnDisable) as its object's state says.</summary>
        internal static void Refresh(GameObject root)
        {
            if (holding > 0 || root.isPrefab)
            {
                return;
            }
            foreach (GameObject g in Tree(root).ToList())
            {
                foreach (Component component in g.components.ToList())
                {
                    bool shouldLive = !g.destroyed && g.activeInHierarchy;
                    if (shouldLive && !component.live)
                    {
                        bool first = !component.awoken;
                        component.awoken = true;
                        if (first) Call(component, "Awake", null);
                        if (!g.activeInHierarchy || g.destroyed) continue;
                        component.live = true;
                        if (component is MonoBehaviour behaviour) behaviours.Add(behaviour);
                        Call(component, "OnEnable", null);
                        if (first && component is AudioSource source && source.playOnAwake) source.Play();
                    }
                    else if (!shouldLive && component.live)
                    {
                        component.live = false;
                        if (component is MonoBehaviour behaviour)
                        {
                            behaviours.Remove(behaviour);
                            StopCoroutines(behaviour);
                        }
                        Call(component, "OnDisable", null);
                    }
                }
            }
        }

        internal static Object Instantiate(GameObject original, Action<Transform> place)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = Clone(original, null, map);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            if (place != null) place(clone.transform);
            Refresh(clone);
            return clone;
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(source.name);
            g.tag = source.tag;
            g.layer = source.layer;
            g.activeSelf = source.activeSelf;
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            if (parent != null) g.transform.SetParentLocal(parent);
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                Add(g, copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                Clone(child.gameObject, g.transform, map);
            }
            return g;
        }

        /// <summary>Scripts keep their public fields, engine parts all their settings; references into the cloned tree point into the clone, except to a prefab.</summary>
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            bool engineType = source.GetType().Assembly == typeof(Engine).Assembly;
            for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private script fields are skipped even when marked SerializeField, unlike
                    // Unity's Instantiate, which copies them.
                    if (!(engineType || field.IsPublic) || field.IsNotSerialized) continue;
                    object value = field.GetValue(source);
                    if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                    {
                        Array mapped = (Array)array.Clone();
                        for (int i = 0; i < mapped.Length; i++) mapped.SetValue(MapReference(mapped.GetValue(i), map), i);
                        value = mapped;
                    }
                    field.SetValue(copy, value is Material material ? material.Copy() : MapReference(value, map));
                }
            }
        }

        static object MapReference(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            bool prefabRoot = value is GameObject g && g.isPrefab && g.transform.parent == null;
            return !prefabRoot && value is Object o && map.TryGetValue(o, out mapped) ? mapped : value;
        }

        internal static void Destroy(GameObject g, float delay)
        {
            if (g != null)
            {
                pendingDestroys.Add(new KeyValuePair<GameObject, float>(g, time + delay));
            }
        }

        static void FlushDestroys()
        {
            foreach (KeyValuePair<GameObject, float> pending in pendingDestroys.Where(p => p.Value <= time + 1e-5f).ToList())
            {
                pendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed)
            {
                return;
            }
            List<GameObject> tree = Tree(root).ToList();
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component component in g.components.Where(c => c.live).ToList())
                {
                    component.live = false;
                    if (component is MonoBehaviour behaviour)
                    {
                        behaviours.Remove(behaviour);
                        StopCoroutines(behaviour);
                    }
                    Call(component, "OnDisable", null);
                }
                foreach (Component component in g.components)
                {
                    component.destroyed = true;
                }
                objects.Remove(g);
            }
            if (root.transform.parent != null)
            {
                root.transform.parent.children.Remove(root.transform);
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started).ToList())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start", null);
                }
            }
        }

        static void CallAll(string method)
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.live && behaviour.started)
                {
                    Call(behaviour, method, null);
                }
            }
        }

        /// <summary>
        /// Two colliders count as touching when their bounds overlap and either is a trigger, with
        /// no Rigidbody needed, unlike Unity, which sends trigger messages only when one of them
        /// has a Rigidbody. Only OnTriggerEnter and OnTriggerExit are sent here, never
        /// OnTriggerStay or collision messages, which Unity also sends.
        /// </summary>
        static void CheckTriggers()
        {
            List<Collider> colliders = LiveComponents<Collider>().ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && Physics.Overlap(colliders[i].bounds, colliders[j].bounds))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            HashSet<(Collider, Collider)> before = touching;
            touching = now;
            foreach ((Collider a, Collider b) in before.Where(p => !now.Contains(p) && !now.Contains((p.Item2, p.Item1))))
            {
                if (a.live && b.live && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
                {
                    Send(a.gameObject, "OnTriggerExit", b, SendMessageOptions.DontRequireReceiver, false);
                    Send(b.gameObject, "OnTriggerExit", a, SendMessageOptions.DontRequireReceiver, false);
                }
            }
            foreach ((Collider a, Collider b) in now.Where(p => !before.Contains(p) && !before.Contains((p.Item2, p.Item1))))
            {
                Send(a.gameObject, "OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver, false);
                Send(b.gameObject, "OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver, false);
            }
        }

        /// <summary>
        /// A renderer is visible when it is enabled and the main camera's InView accepts its
        /// object's position, unlike Unity, where isVisible follows the renderer's bounds against
        /// every camera, the scene view included.
        /// </summary>
        static void UpdateVisibility()
        {
            Camera camera = Camera.main;
            foreach (Renderer renderer in LiveComponents<Renderer>())
            {
                bool visible = renderer.enabled && camera != null && camera.InView(renderer.transform.position);
                if (visible != renderer.isVisible)
                {
                    renderer.isVisible = visible;
                    Send(renderer.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null, SendMessageOptions.DontRequireReceiver, false);
                }
            }
        }

        /// <summary>SendMessage and BroadcastMessage: the named method, of any access, on every script of the object (and its active descendants).</summary>
        internal static void Send(GameObject target, string method, object value, SendMessageOptions options, bool broadcast)
        {
            bool received = false;
            IEnumerable<GameObject> targets = broadcast ? Tree(target).Where(g => g.activeInHierarchy).ToList() : new List<GameObject> { target };
            foreach (GameObject g in targets)
            {
                foreach (MonoBehaviour behaviour in g.components.OfType<MonoBehaviour>().Where(b => !b.destroyed).ToList())
                {
                    received |= Call(behaviour, method, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + method + " has no receiver!");
            }
        }

        static bool Call(Component component, string name, object value)
        {
            MethodInfo method = FindMethod(component.GetType(), name);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
            }
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine coroutine in coroutines.Where(due).ToList())
            {
                if (!coroutine.done && due(coroutine))
                {
                    Step(coroutine);
                }
            }
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (coroutine.done)
            {
                return;
            }
            if (!more)
            {
                coroutine.done = true;
                coroutines.Remove(coroutine);
                foreach (Coroutine parent in coroutines.Where(c => c.waitingOn == (object)coroutine).ToList())
                {
                    Step(parent);
                }
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.waitingOn = current is Coroutine child && child.done ? null : current;
            coroutine.waitStamp = phase;
            if (current is WaitForSeconds wait)
            {
                coroutine.resumeTime = time + wait.seconds;
            }
        }
    }
}
