// Stand-in for the engine player's loop: the frame (Awake, Start, Update, coroutines, repeated
// invokes, end-of-frame destroys and scene loads), scene registration and prefab copies. The host
// program and the tests drive it; the game's scripts never call it directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invoke> invokes = new List<Invoke>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static double time;
        internal static int frame;
        internal static bool building;
        internal static string pendingScene;
        internal static AsyncOperation pendingLoad;

        /// <summary>How many scene loads have taken effect.</summary>
        public static int SceneLoads { get; private set; }

        /// <summary>A fresh engine: no objects, scenes, resources, prefs, input or web handlers.</summary>
        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            scenes.Clear(); resources.Clear();
            time = 0; frame = 0; pendingScene = null; pendingLoad = null;
            Application.loadedLevel = -1; Application.loadedLevelName = null;
            PlayerPrefs.values.Clear();
            Input.Clear();
            WWW.handlers.Clear();
            FB.LogOut();
            tk2dSprite.names.Clear();
        }

        /// <summary>Adds a scene to the build order; the builder makes its objects.</summary>
        public static void AddScene(string name, Action builder) { scenes.Add(new KeyValuePair<string, Action>(name, builder)); }

        public static void AddResource(string path, Object obj) { resources[path] = obj; }

        /// <summary>Takes an object out of the scene: it is neither found, updated nor unloaded.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (GameObject g in go.Tree()) g.prefab = true;
            return go;
        }

        /// <summary>The scene objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects { get { return objects.Where(go => !go.prefab && !go.destroyed); } }

        /// <summary>Runs frames of the given length for the given number of seconds.</summary>
        public static void Run(float seconds, float frameLength)
        {
            for (double t = 0; t < seconds - 1e-6; t += frameLength) Frame(frameLength);
        }

        /// <summary>
        /// Only Start, Update, coroutines and repeated invokes run in a frame. This stub never
        /// calls FixedUpdate, LateUpdate or OnGUI and runs no physics, unlike Unity, which does all
        /// of these each frame, FixedUpdate on its fixed step.
        /// </summary>
        public static void Frame(float dt)
        {
            frame++;
            time += dt;
            Time.deltaTime = dt;
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour b in Behaviours())
                    if (!b.started && Runs(b)) { b.started = true; any = true; Call(b, "Start"); }
            }
            foreach (MonoBehaviour b in Behaviours())
                if (b.started && Runs(b)) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && c.Ready()) Step(c);
            foreach (Invoke inv in invokes.ToList())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (time + 1e-6 < inv.next || !inv.owner.gameObject.activeInHierarchy) continue;
                inv.next += inv.rate;
                Call(inv.owner, inv.method);
            }
            EndOfFrame();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(go => go.live).SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.live; }

        static void EndOfFrame()
        {
            Input.EndFrame();
            foreach (Object o in destroyQueue.ToList())
            {
                if (o is GameObject go) Remove(go);
                else if (o is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
            }
            destroyQueue.Clear();
            if (pendingScene != null) Load();
            // Coroutines are dropped only once their owner is destroyed, so here they keep
            // stepping while the owner's object is inactive. Unity instead stops a behaviour's
            // coroutines when its GameObject is deactivated.
            coroutines.RemoveAll(c => c.owner.destroyed);
        }

        /// <summary>
        /// Destroying here calls no OnDisable or OnDestroy, unlike Unity, which calls OnDestroy on
        /// the scripts of a destroyed object that was active.
        /// </summary>
        static void Remove(GameObject go)
        {
            go.transform.parentT?.children.Remove(go.transform);
            go.transform.parentT = null;
            foreach (GameObject g in go.Tree().ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            if (scenes.All(s => s.Key != name))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded: it is not in the build order");
                return;
            }
            pendingScene = name;
            pendingLoad = op;
        }

        static void Load()
        {
            string name = pendingScene;
            pendingScene = null;
            SceneLoads++;
            foreach (GameObject go in objects.Where(g => !g.prefab && g.transform.parent == null && !g.kept).ToList()) Remove(go);
            Application.loadedLevel = scenes.FindIndex(s => s.Key == name);
            Application.loadedLevelName = name;
            building = true;
            try { scenes[Application.loadedLevel].Value(); }
            finally { building = false; }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) Awaken(go);
            if (pendingLoad != null) pendingLoad.isDone = true;
            pendingLoad = null;
        }

        /// <summary>Awake on each script of the tree that is active and not yet awake.</summary>
        internal static void Awaken(GameObject root)
        {
            if (building) return;
            foreach (GameObject go in root.Tree().ToList())
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
                    if (!b.awoken && go.live) { b.awoken = true; Call(b, "Awake"); }
        }

        /// <summary>Runs a coroutine up to its next yield.</summary>
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.wait = c.routine.Current;
            c.frame = frame;
            c.since = time;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
                if (m != null) return m;
            }
            return null;
        }

        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 0);
            return m == null ? null : Call(b, m, new object[0]);
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static void Report(Exception e) { Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }

        /// <summary>Copies an object with its children and components; references into the copied
        /// tree point at the copy.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>()) Remap(c, map);
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            Awaken(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component clone = (Component)c.ShallowCopy();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) { b.awoken = false; b.started = false; }
                if (clone is AudioSource a) a.played = new List<AudioClip>();
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentT = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void Remap(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
                    else if (v is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
                    {
                        var copy = (Object[])array.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy[i] != null && map.TryGetValue(copy[i], out Object m)) copy[i] = m;
                        f.SetValue(c, copy);
                    }
                }
        }

        /// <summary>Delivers a trigger event: other entering obj's enabled collider.</summary>
        public static void Trigger(GameObject obj, GameObject other)
        {
            // Delivered on demand without physics: there is no Rigidbody, overlap or isTrigger
            // check and no OnTriggerExit. Unity raises OnTriggerEnter only from its physics step,
            // when one of the two colliders is a trigger and one object has a Rigidbody.
            if (obj.live && obj.collider != null && obj.collider.enabled) obj.SendMessage("OnTriggerEnter", other.collider);
        }

        /// <summary>Sends a message to every active scene object, as a touch plug-in broadcasts.</summary>
        public static void Broadcast(string methodName, object value)
        {
            foreach (GameObject go in Objects.Where(g => g.activeInHierarchy).ToList()) go.SendMessage(methodName, value);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double since;
        internal bool done;

        internal bool Ready()
        {
            if (Engine.frame <= frame) return false;
            if (wait is WaitForSeconds w) return Engine.time + 1e-6 >= since + w.seconds;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation a) return a.isDone;
            return true;
        }
    }
}
