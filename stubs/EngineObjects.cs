// Plain stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour, coroutines and messages); not the real engine. Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A destroyed object compares equal to null, and a GameObject keeps its Transform as the first
    /// item of its component list. Each new object and component is passed to Engine.Add, and
    /// Engine.Refresh is called whenever activity, components or parenting change. Transform stores
    /// only local values and works out world position, rotation and scale by walking up its
    /// parents.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        /// <summary>A destroyed object equals null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Only a GameObject is passed on: a component given here reaches Engine.Destroy as null,
        /// whereas Unity removes that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj as GameObject, t); }
        /// <summary>
        /// A component given here throws on the cast, unlike Unity, which also accepts components;
        /// the flag is set on the root's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).transform.root.gameObject.dontDestroy = true; }
        /// <summary>
        /// Only a GameObject can be cloned here, since anything else throws on the cast; Unity also
        /// clones components and other objects.
        /// </summary>
        public static Object Instantiate(Object original) { return Engine.Instantiate((GameObject)original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate((GameObject)original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }
    }

    public sealed class GameObject : Object
    {
        /// <summary>
        /// Any string may be set here, unlike Unity, which throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        internal bool activeSelf = true;
        internal bool isPrefab;
        internal bool dontDestroy;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Engine.Add(this, new Transform());
        }

        public Transform transform { get { return (Transform)components[0]; } }

        internal bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Engine.Add(this, component);
            Engine.Refresh(this);
            return component;
        }

        public void SendMessage(string methodName) { Engine.Send(this, methodName, null, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver, false); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options, false); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { Engine.Send(this, methodName, null, options, true); }

        /// <summary>
        /// A name is matched whole, so a name with slashes is not followed as a path through the
        /// hierarchy, as Unity does.
        /// </summary>
        public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool live;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        /// <summary>
        /// Setting a component's name stores it on the component itself, where this getter never
        /// reads it; Unity renames the GameObject instead.
        /// </summary>
        public override string name
        {
            get { return gameObject.name; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Tree(gameObject).Where(g => g.activeInHierarchy).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
    }

    public class Transform : Component
    {
        Vector3 localPositionValue;
        Quaternion localRotationValue = Quaternion.identity;
        Vector3 localScaleValue = Vector3.one;
        Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
        public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }
        public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

        internal Vector3 lossyScale
        {
            get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
        }

        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
            set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
            set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }
        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
        internal Vector3 up { get { return rotation * Vector3.up; } }

        internal Transform root { get { return parentValue == null ? this : parentValue.root; } }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return parentValue; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Vector3 worldScale = lossyScale;
                if (parentValue != null) parentValue.children.Remove(this);
                parentValue = value;
                if (value != null) value.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScaleValue = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
                Engine.Refresh(gameObject);
            }
        }

        internal void SetParentLocal(Transform newParent)
        {
            parentValue = newParent;
            newParent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        internal Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotationValue = localRotationValue * Quaternion.Euler(xAngle, yAngle, zAngle); }
        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this); }
        public static void print(object message) { Debug.Log(message); }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running coroutine; yielding one waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingOn;
        internal float resumeTime;
        internal long waitStamp;
        internal bool done;
    }
}
