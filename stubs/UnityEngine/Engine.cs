// Stand-in for the Unity engine: the player loop (messages in Unity's order, coroutines, fixed
// steps, destroys and scene loads) and the calls with which a host drives it in place of the
// engine's own window and scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        // Awake and OnEnable wait in these lists while a scene is built or a copy is made.
        static readonly Stack<List<MonoBehaviour>> suspended = new Stack<List<MonoBehaviour>>();
        static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
        static bool inFrame;
        static int pendingScene = -1;
        static float fixedTimeLeft;

        /// <summary>Registers a scene in build order; build creates its objects.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Names a layer in the layer table, as the project's settings do.</summary>
        public static void SetLayerName(int layer, string name)
        {
            LayerMask.names[layer] = name;
        }

        /// <summary>Runs frames of 1/60 s for that many seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
            {
                Frame(1 / 60f);
            }
        }

        /// <summary>Runs one frame of that real length.</summary>
        public static void Frame(float seconds)
        {
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            // Real time moves only by the lengths given to Frame, not by the wall clock, unlike
            // Unity's realtimeSinceStartup.
            Time.realtimeSinceStartup += seconds;
            // The frame's length is not capped here, unlike Unity, which clamps deltaTime to
            // Time.maximumDeltaTime; a long frame runs every fixed step it covers.
            Time.frameDeltaTime = seconds * Time.timeScale;
            Time.time += Time.frameDeltaTime;
            Input.BeginFrame();

            RunStarts();
            fixedTimeLeft += Time.frameDeltaTime;
            while (fixedTimeLeft >= Time.fixedDeltaTime)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Call("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            Call("Update");
            RunCoroutines();
            Call("LateUpdate");

            Input.EndFrame();
            inFrame = false;
            while (pendingDestroys.Count > 0)
            {
                var obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
            if (pendingScene >= 0)
            {
                LoadNow(pendingScene);
            }
            objects.RemoveAll(o => o.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        /// <summary>For tests: no objects, scenes, prefs, input or time left from before.</summary>
        public static void Reset()
        {
            objects.ForEach(o => o.destroyed = true);
            components.ForEach(c => c.destroyed = true);
            objects.Clear();
            components.Clear();
            scenes.Clear();
            coroutines.Clear();
            pendingDestroys.Clear();
            suspended.Clear();
            inFrame = false;
            pendingScene = -1;
            fixedTimeLeft = 0;
            Time.Reset();
            PlayerPrefs.DeleteAll();
            Input.Reset();
            Screen.width = 1280;
            Screen.height = 720;
            Physics.Reset();
            LayerMask.Reset();
            Application.loadedLevel = 0;
        }

        internal static void LoadScene(int index)
        {
            if (inFrame)
            {
                pendingScene = index;
            }
            else
            {
                LoadNow(index);
            }
        }

        internal static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        static void LoadNow(int index)
        {
            pendingScene = -1;
            foreach (var go in objects.Where(o => !o.destroyed && o.transform.parent == null && !o.keepOnLoad).ToArray())
            {
                DestroyNow(go);
            }
            Application.loadedLevel = index;
            suspended.Push(new List<MonoBehaviour>());
            try
            {
                scenes[index].Value();
            }
            finally
            {
                Resume();
            }
        }

        static void Resume()
        {
            foreach (var mb in suspended.Pop())
            {
                mb.pendingAwake = false;
                ActiveChanged(mb, true);
            }
        }

        static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = Tuple.Create(type, name, parameters);
            MethodInfo method;
            if (!methods.TryGetValue(key, out method))
            {
                // The most derived declaration wins, public or not.
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                methods[key] = method;
            }
            return method;
        }

        /// <summary>Sends a message to one script; false when it has no such method.</summary>
        internal static bool Send(MonoBehaviour mb, string message, object argument = null)
        {
            var method = Method(mb.GetType(), message, argument == null ? 0 : 1);
            if (method == null)
            {
                return false;
            }
            try
            {
                method.Invoke(mb, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static bool Live(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledValue && mb.gameObject.activeInHierarchy;
        }

        static void Call(string message)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.started && Live(mb))
                {
                    Send(mb, message);
                }
            }
        }

        static void RunStarts()
        {
            MonoBehaviour next;
            while ((next = components.OfType<MonoBehaviour>().FirstOrDefault(mb => mb.awakened && !mb.started && Live(mb))) != null)
            {
                next.started = true;
                Send(next, "Start");
            }
        }

        internal static void ActiveChanged(Component c, bool active)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed)
            {
                return;
            }
            if (!active)
            {
                if (mb.awakened && mb.enabledValue)
                {
                    Send(mb, "OnDisable");
                }
                coroutines.ForEach(co => co.stopped |= co.owner == mb);
                return;
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awakened)
            {
                if (suspended.Count > 0)
                {
                    if (!mb.pendingAwake)
                    {
                        mb.pendingAwake = true;
                        suspended.Peek().Add(mb);
                    }
                    return;
                }
                mb.awakened = true;
                Send(mb, "Awake");
            }
            if (Live(mb))
            {
                Send(mb, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb != null && mb.awakened && mb.gameObject.activeInHierarchy)
            {
                Send(mb, mb.enabledValue ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>Lists and arrays that a scene leaves unset are empty, not null.</summary>
        internal static void EmptyLists(Component c)
        {
            for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField));
                    bool list = f.FieldType.IsArray || f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>);
                    if (serialized && list && f.GetValue(c) == null)
                    {
                        f.SetValue(c, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co))
            {
                coroutines.Add(co);
            }
            return co;
        }

        static bool Advance(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            // Only WaitForSeconds and WaitForSecondsRealtime wait past the next frame; any other
            // yielded value, a nested coroutine or WaitForEndOfFrame included, waits one frame,
            // whereas Unity waits for a nested coroutine to finish.
            var wait = co.routine.Current as WaitForSeconds;
            var realtimeWait = co.routine.Current as WaitForSecondsRealtime;
            co.resumeFrame = Time.frameCount + 1;
            co.resumeTime = wait == null ? 0 : Time.time + wait.seconds;
            co.resumeRealtime = realtimeWait == null ? 0 : Time.realtimeSinceStartup + realtimeWait.seconds;
            return true;
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (!co.stopped && !co.owner.destroyed && Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime && Time.realtimeSinceStartup >= co.resumeRealtime)
                {
                    co.stopped |= !Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.stopped || co.owner.destroyed);
        }

        internal static void Destroy(Object obj)
        {
            if (!pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            var c = obj as Component;
            if (obj.destroyed)
            {
                return;
            }
            if (go != null)
            {
                foreach (var part in go.GetComponentsInChildren<Component>(true))
                {
                    if (part.gameObject.activeInHierarchy)
                    {
                        ActiveChanged(part, false);
                    }
                    part.destroyed = part.gameObject.destroyed = true;
                }
                go.transform.SetParentKeepLocal(null);
            }
            else if (c != null)
            {
                if (c.gameObject.activeInHierarchy)
                {
                    ActiveChanged(c, false);
                }
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copied = new List<Component>();
            suspended.Push(new List<MonoBehaviour>());
            try
            {
                var copy = CloneTree(source, map, copied);
                copy.name = source.name + "(Clone)";
                foreach (var c in copied)
                {
                    CopyFields(c, map[c], map);
                    var behaviour = c as Behaviour;
                    if (behaviour != null)
                    {
                        ((Behaviour)map[c]).enabledValue = behaviour.enabledValue;
                    }
                }
                copy.transform.SetParentKeepLocal(parent);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Resume();
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<Component> copied)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copied.Add(source.transform);
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
                copied.Add(c);
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map, copied).transform.SetParentKeepLocal(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields below the engine's base classes; references into the copied hierarchy
        /// point into the copy, and lists, arrays and serializable values are copied.
        /// </summary>
        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every field not marked NonSerialized is copied, private ones without
                    // SerializeField included, and objects of non-serializable classes are shared;
                    // Unity's Instantiate copies only serialized fields and leaves the others at
                    // their initial values.
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(copy, CopyValue(f.GetValue(source), map));
                    }
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            object copy;
            if (value == null || value is string || value is Delegate || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            var type = value.GetType();
            var array = value as Array;
            var list = value as IList;
            if (value is Object)
            {
                return value;
            }
            if (array != null)
            {
                var a = (Array)array.Clone();
                for (int i = 0; i < a.Length; i++)
                {
                    a.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return a;
            }
            if (list != null && type.IsGenericType)
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                {
                    l.Add(CopyValue(item, map));
                }
                return l;
            }
            if (type.IsValueType || type.IsSerializable)
            {
                copy = RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType)
                {
                    map[value] = copy;
                }
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;

        public static float time { get; internal set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; } }
        public static float timeScale { get; set; }
        public static float fixedDeltaTime { get; set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }

        static Time()
        {
            Reset();
        }

        internal static void Reset()
        {
            inFixedStep = false;
            time = frameDeltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        /// <summary>
        /// Only stored; frame pacing comes from Run and Frame, unlike Unity, where it limits the
        /// frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(string name)
        {
            // An unregistered name gives index -1: inside a frame the load is dropped, and outside
            // one the root objects are destroyed before the scene list throws; Unity logs an error
            // and loads nothing.
            Engine.LoadScene(Engine.SceneIndex(name));
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it in the system's browser.
            Debug.Log("OpenURL: " + url);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}
