// Stand-in for the game engine's object model (not the engine itself): objects, game objects,
// components, behaviours and the transform hierarchy. EnginePlayer.cs runs their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int _lastId;
        readonly int _id = ++_lastId;
        string _name = string.Empty;

        internal bool IsDestroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID() { return _id; }

        static bool IsNull(Object o) { return (object)o == null || o.IsDestroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return _id; }
        /// <summary>
        /// Gives the bare name, while Unity's ToString adds the type in brackets, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return EnginePlayer.Copy(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return EnginePlayer.Copy(original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = EnginePlayer.Copy(original, null);
            var transform = copy is GameObject ? (copy as GameObject).transform : (copy as Component).transform;
            transform.position = position;
            transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj) { EnginePlayer.Destroy(obj, 0); }

        public static void Destroy(Object obj, float t) { EnginePlayer.Destroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components of active scene objects are searched, so asking for GameObject or a
            // ScriptableObject type yields nothing here, while Unity finds those too.
            return EnginePlayer.SceneObjects.Where(x => x.activeInHierarchy).SelectMany(x => x.Components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal readonly bool IsAsset = EnginePlayer.BuildingAssets;
        internal bool _activeSelf = true;

        public int layer;

        /// <summary>
        /// Listing typeof(RectTransform) makes the object a UI object, as in the engine.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.Attach(this);
            EnginePlayer.Register(this);
            foreach (var type in components.Where(x => x != typeof(RectTransform)))
                AddComponent(type);
        }

        public Transform transform { get { return (Transform)Components[0]; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && ((object)transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            // Only a change to active is acted on: deactivating sends nothing here, while Unity
            // sends OnDisable to the behaviours that become inactive.
            if (!wasActive && activeInHierarchy)
                EnginePlayer.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.RequiredType) == null)
                    AddComponent(required.RequiredType);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            EnginePlayer.Added(component);
            return component;
        }

        internal Component GetComponent(Type type) { return Components.FirstOrDefault(type.IsInstanceOfType); }

        public T GetComponent<T>() { return Components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponents<T>() { return Components.OfType<T>().ToArray(); }

        /// <summary>This object and its children, depth first.</summary>
        internal IEnumerable<GameObject> Hierarchy(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (var child in transform.Children.ToList())
            {
                foreach (var item in child.gameObject.Hierarchy(includeInactive))
                    yield return item;
            }
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Hierarchy(includeInactive).SelectMany(x => x.Components).OfType<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // The walk ignores whether each object is active, while Unity's GetComponentInParent
            // skips inactive objects by default.
            for (var t = transform; (object)t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; private set; }

        internal virtual void Attach(GameObject owner)
        {
            gameObject = owner;
            owner.Components.Add(this);
        }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool _enabled = true;

        internal bool Awoken;
        internal bool Started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                // Only enabling sends a message: setting false sends nothing here, while Unity
                // sends OnDisable to a behaviour on an active object.
                if (value && Awoken && gameObject.activeInHierarchy)
                    EnginePlayer.Send(this, "OnEnable");
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EnginePlayer.StartCoroutine(this, routine); }

        public void StopAllCoroutines() { EnginePlayer.StopCoroutines(this); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Builds the object with new alone, so no Awake or OnEnable runs, while Unity's
        /// CreateInstance sends both.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal double ResumeAt;
        internal bool Realtime;
        internal int StartFrame;
        internal bool Done;
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float Seconds;
        public WaitForSecondsRealtime(float time) { Seconds = time; }
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root { get { return (object)_parent == null ? this : _parent.root; } }

        public Vector3 position
        {
            get { return (object)_parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = (object)_parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)_parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = (object)_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return (object)_parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, scale = lossyScale;
            var worldRotation = rotation;
            if ((object)_parent != null)
                _parent.Children.Remove(this);
            _parent = newParent;
            if ((object)newParent != null)
                newParent.Children.Add(this);
            if (!worldPositionStays)
                return;
            position = worldPosition;
            rotation = worldRotation;
            var parentScale = (object)newParent == null ? Vector3.one : newParent.lossyScale;
            localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
        }
    }

    /// <summary>The Transform of UI objects.</summary>
    public class RectTransform : Transform
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, while Unity keeps it in the attribute's tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type RequiredType;
        public RequireComponent(Type requiredComponent) { RequiredType = requiredComponent; }
    }
}
