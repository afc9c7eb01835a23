// Stand-in for the game engine's player loop (not the engine itself): runs frames of a fixed length,
// sends the scripts' messages by name, resumes coroutines, copies objects, destroys them at the end of
// a frame and loads scenes through the host's SceneBuilder. The host (example/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scene as frames of a fixed length. Each frame loads a requested scene first, then
    /// starts new behaviours, steps FixedUpdate and physics in fixed steps of scaled time, sends
    /// Update, resumes coroutines, sends LateUpdate and carries out the destroys that are due.
    /// Behaviours are listed as components are added and get Awake and OnEnable at once, unless a
    /// scene build or an Instantiate copy holds waking back until the whole hierarchy exists.
    /// Messages are found by reflection. Time's fields are settable here, where in Unity deltaTime
    /// and unscaledDeltaTime are read-only.
    /// </summary>
    public static class Time
    {
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class EnginePlayer
    {
        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Behaviour> Behaviours = new List<Behaviour>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> Messages = new Dictionary<string, MethodInfo>();
        static int _holdAwake;
        static int _frame;
        static double _scaledTime;
        static double _unscaledTime;
        static double _fixedTime;

        /// <summary>Length of one frame in seconds of unscaled time.</summary>
        public static float FrameLength = 0.02f;

        /// <summary>The host's part: builds the named scene's objects when a scene is loaded.</summary>
        public static Action<string> SceneBuilder;

        internal static string ActiveScene = string.Empty;
        internal static string PendingScene;

        /// <summary>Objects made while this is set are assets (prefabs): outside any scene, sent no messages.</summary>
        internal static bool BuildingAssets;

        public static void BuildAssets(Action build)
        {
            BuildingAssets = true;
            try
            {
                build();
            }
            finally
            {
                BuildingAssets = false;
            }
        }

        /// <summary>Live objects of the loaded scene, active or not.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get { return Objects.ToList(); }
        }

        internal static void Register(GameObject gameObject)
        {
            if (!gameObject.IsAsset)
                Objects.Add(gameObject);
        }

        internal static void Added(Component component)
        {
            var behaviour = component as Behaviour;
            if (behaviour == null || component.gameObject.IsAsset)
                return;
            Behaviours.Add(behaviour);
            if (_holdAwake == 0 && component.gameObject.activeInHierarchy)
                Wake(behaviour);
        }

        internal static void Activate(GameObject gameObject)
        {
            if (gameObject.IsAsset || _holdAwake > 0)
                return;
            foreach (var behaviour in gameObject.GetComponentsInChildren<Behaviour>())
                Wake(behaviour);
        }

        static void Wake(Behaviour behaviour)
        {
            if (!behaviour.Awoken)
            {
                behaviour.Awoken = true;
                Send(behaviour, "Awake");
            }
            if (behaviour.enabled && !behaviour.IsDestroyed)
                Send(behaviour, "OnEnable");
        }

        static void FlushAwake()
        {
            foreach (var behaviour in Behaviours.ToList())
            {
                if (!behaviour.Awoken && !behaviour.IsDestroyed && behaviour.gameObject.activeInHierarchy)
                    Wake(behaviour);
            }
        }

        static MethodInfo FindMessage(Type type, string message, Type[] parameters)
        {
            var key = type.FullName + "." + message;
            MethodInfo method;
            if (Messages.TryGetValue(key, out method))
                return method;
            // The most derived declaration wins, private ones included.
            for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, parameters, null);
            }
            return Messages[key] = method;
        }

        internal static void Send(Behaviour behaviour, string message, object argument = null)
        {
            var method = FindMessage(behaviour.GetType(), message, argument == null ? Type.EmptyTypes
                : new[] { argument is Collider ? typeof(Collider) : argument.GetType() });
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException ex)
            {
                // As in the engine, an exception in one script is logged and the frame goes on.
                Debug.LogError(string.Format("{0} in {1}.{2}: {3}", ex.InnerException.GetType().Name, behaviour.GetType().Name, message, ex.InnerException));
            }
        }

        /// <summary>Sends a message to the enabled behaviours of an active object.</summary>
        internal static void SendToObject(GameObject gameObject, string message, object argument)
        {
            foreach (var behaviour in gameObject.GetComponents<Behaviour>())
            {
                if (behaviour.isActiveAndEnabled && !behaviour.IsDestroyed)
                    Send(behaviour, message, argument);
            }
        }

        static void Broadcast(string message)
        {
            foreach (var behaviour in Behaviours.ToList())
            {
                if (behaviour.Started && !behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                    Send(behaviour, message);
            }
        }

        /// <summary>
        /// Runs one frame: Start for new behaviours, FixedUpdate and physics per fixed step of scaled time,
        /// Update, coroutines, LateUpdate, then the destroys that are due.
        /// </summary>
        public static void RunFrame()
        {
            if (PendingScene != null)
                LoadPendingScene();
            _frame++;
            Time.unscaledDeltaTime = FrameLength;
            Time.deltaTime = FrameLength * Time.timeScale;
            _unscaledTime += FrameLength;
            _scaledTime += Time.deltaTime;

            Behaviours.RemoveAll(x => x.IsDestroyed);
            foreach (var behaviour in Behaviours.ToList())
            {
                if (behaviour.Awoken && !behaviour.Started && !behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.Started = true;
                    Send(behaviour, "Start");
                }
            }

            _fixedTime += Time.deltaTime;
            var step = Time.fixedDeltaTime;
            // The fixed steps in one frame have no cap, unlike Unity, which limits them through
            // Time.maximumDeltaTime.
            while (step > 0 && _fixedTime >= step * 0.999)
            {
                _fixedTime -= step;
                Time.deltaTime = step;
                Broadcast("FixedUpdate");
                Physics.Step(step);
            }
            Time.deltaTime = FrameLength * Time.timeScale;

            Broadcast("Update");
            RunCoroutines();
            Broadcast("LateUpdate");

            foreach (var pending in PendingDestroys.Where(x => x.Value <= _scaledTime + 1e-6).ToList())
            {
                PendingDestroys.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        static void LoadPendingScene()
        {
            var sceneName = PendingScene;
            PendingScene = null;
            foreach (var gameObject in SceneObjects.Where(x => (object)x.transform.parent == null))
                DestroyNow(gameObject);
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            Physics.Reset();
            ActiveScene = sceneName;
            _holdAwake++;
            try
            {
                SceneBuilder(sceneName);
            }
            finally
            {
                _holdAwake--;
            }
            FlushAwake();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { Owner = owner, StartFrame = _frame };
            coroutine.Routines.Push(routine);
            Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            Coroutines.Where(x => x.Owner == owner).ToList().ForEach(x => x.Done = true);
        }

        static void Step(Coroutine coroutine)
        {
            while (coroutine.Routines.Count > 0 && !coroutine.Done)
            {
                var routine = coroutine.Routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogError(string.Format("{0} in a coroutine of {1}: {2}", ex.GetType().Name, coroutine.Owner.GetType().Name, ex));
                    break;
                }
                if (!moved)
                {
                    coroutine.Routines.Pop();
                    continue;
                }
                var instruction = routine.Current;
                if (instruction is IEnumerator)
                {
                    coroutine.Routines.Push((IEnumerator)instruction);
                    continue;
                }
                // Only WaitForSeconds and WaitForSecondsRealtime set a resume time. Every other
                // yielded value resumes in the next frame's coroutine pass, where Unity gives
                // some, such as WaitForEndOfFrame and WaitForFixedUpdate, their own point in the
                // frame.
                coroutine.Realtime = instruction is WaitForSecondsRealtime;
                coroutine.ResumeAt = instruction is WaitForSeconds ? _scaledTime + ((WaitForSeconds)instruction).Seconds
                    : coroutine.Realtime ? _unscaledTime + ((WaitForSecondsRealtime)instruction).Seconds
                    : 0;
                return;
            }
            coroutine.Done = true;
        }

        static void RunCoroutines()
        {
            foreach (var coroutine in Coroutines.ToList())
            {
                // A coroutine ends with its object, and when the object is turned off.
                if (coroutine.Owner.IsDestroyed || !coroutine.Owner.gameObject.activeInHierarchy)
                    coroutine.Done = true;
                if (coroutine.Done || coroutine.StartFrame == _frame)
                    continue;
                if ((coroutine.Realtime ? _unscaledTime : _scaledTime) + 1e-6 < coroutine.ResumeAt)
                    continue;
                Step(coroutine);
            }
            Coroutines.RemoveAll(x => x.Done);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj)
                PendingDestroys.Add(new KeyValuePair<Object, double>(obj, _scaledTime + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.IsDestroyed)
                return;
            var gameObject = obj as GameObject;
            if (gameObject == null)
            {
                var behaviour = obj as Behaviour;
                // Only OnDestroy is sent, both here and for each component of a destroyed object
                // below, unlike Unity, which also sends OnDisable to an enabled script on an
                // active object before destroying it.
                if (behaviour != null && behaviour.Awoken)
                    Send(behaviour, "OnDestroy");
                obj.IsDestroyed = true;
                ((Component)obj).gameObject.Components.Remove((Component)obj);
                return;
            }
            foreach (var child in gameObject.transform.Children.ToList())
                DestroyNow(child.gameObject);
            foreach (var component in gameObject.Components.ToList())
            {
                var behaviour = component as Behaviour;
                if (behaviour != null && behaviour.Awoken)
                    Send(behaviour, "OnDestroy");
                component.IsDestroyed = true;
            }
            gameObject.transform.SetParent(null, false);
            gameObject.IsDestroyed = true;
            Objects.Remove(gameObject);
        }

        /// <summary>
        /// Copies an object's whole hierarchy as the engine does: a new instance of every component, its
        /// public and [SerializeField] fields copied, references into the hierarchy pointing at the copy.
        /// </summary>
        internal static T Copy<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            _holdAwake++;
            try
            {
                var copy = CopyHierarchy(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.Where(x => x.Key is Component).ToList())
                    CopyFields(pair.Key, pair.Value, map);
                if ((object)parent != null)
                    copy.transform.SetParent(parent, false);
            }
            finally
            {
                _holdAwake--;
            }
            if (_holdAwake == 0)
                FlushAwake();
            return (T)map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.layer = source.layer;
            copy._activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.Components.Skip(1))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                componentCopy.Attach(copy);
                Added(componentCopy);
                map[component] = componentCopy;
            }
            foreach (var child in source.transform.Children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
                        continue;
                    bool copied;
                    var value = CopyValue(field.GetValue(source), map, out copied);
                    if (copied)
                        field.SetValue(target, value);
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, out bool copied)
        {
            copied = true;
            // A null field stays null in the copy, unlike Unity, whose serializer gives a null
            // array, list or [Serializable] class field a new empty instance.
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            var obj = value as Object;
            if ((object)obj != null)
                return map.ContainsKey(obj) ? map[obj] : obj;
            var type = value.GetType();
            if (value is Array || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var items = new List<object>();
                foreach (var item in (IEnumerable)value)
                {
                    items.Add(CopyValue(item, map, out copied));
                    if (!copied)
                        return null;
                }
                var array = value as Array;
                if (array != null)
                {
                    var arrayCopy = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (var i = 0; i < items.Count; i++)
                        arrayCopy.SetValue(items[i], i);
                    return arrayCopy;
                }
                var list = (IList)Activator.CreateInstance(type);
                items.ForEach(x => list.Add(x));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                var serializableCopy = Activator.CreateInstance(type, true);
                CopyFields(value, serializableCopy, map);
                return serializableCopy;
            }
            // Not serialized by the engine: the copy keeps its initialiser's value.
            copied = false;
            return null;
        }
    }
}
