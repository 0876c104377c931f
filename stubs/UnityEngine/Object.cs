// Part of a stand-in for the Unity engine: objects, game objects, components and scripts, with
// Unity's rules for destroyed objects, prefab instantiation, activation and component lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        /// <summary>
        /// A destroyed object equals null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other) { return other is Object && this == (Object)other; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        /// <summary>
        /// Takes effect at the end of the frame, or t seconds of game time later.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
                return;
            Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            var go = obj as GameObject;
            if (go != null && t == 0)
                go.dying = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // The cast to GameObject, here and in the other two overloads, makes a component
            // passed as the original throw InvalidCastException in this stub, while Unity clones
            // that component's whole object and returns the matching component of the copy.
            return (T)(Object)Engine.Clone((GameObject)(Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Engine.Clone((GameObject)(Object)original, null, false, position, rotation);
            return (T)(Object)copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)(Object)Engine.Clone((GameObject)(Object)original, parent, worldPositionStays);
        }

        /// <summary>
        /// The target's whole object outlives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var component = target as Component;
            ((GameObject)(component == null ? target : component.gameObject)).transform.root.gameObject.keptOnLoad = true;
        }

        /// <summary>
        /// Active objects in the scene, or the components of type T on them.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var objects = Engine.scene.Where(go => go.activeInHierarchy && !go.destroyed);
            if (typeof(T) == typeof(GameObject))
                return objects.Cast<T>().ToArray();
            return objects.SelectMany(go => go.components.OfType<T>()).ToArray();
        }
    }

    public enum PrimitiveType
    {
        Quad
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        internal bool dying;
        internal bool keptOnLoad;
        bool active = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AttachComponent(new Transform());
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        internal bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Activating an object that was never active awakes its components.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Engine.AwakeHierarchy(this);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void AttachComponent(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        /// <summary>
        /// Adds what [RequireComponent] asks for first, and awakes the new component at once when
        /// the object is live in the scene.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null)
                    AddComponent(require.m_Type);
            }
            var component = (Component)Activator.CreateInstance(type, true);
            AttachComponent(component);
            Engine.AwakeComponent(component);
            return component;
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        /// <summary>
        /// This object first, then its children, skipping inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            CollectInChildren(this, found);
            return found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children)
                CollectInChildren(child.gameObject, found);
        }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            // This stub matches the whole name exactly, while Unity's Find also accepts a path
            // that names a parent, a slash and then a child.
            return Engine.scene.FirstOrDefault(go => go.name == name && go.activeInHierarchy && !go.destroyed);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any tag no live object carries, defined or not, gives an empty array in this stub,
            // while Unity throws a UnityException for a tag that is not defined in the project.
            return Engine.scene.Where(go => go.tag == tag && go.activeInHierarchy && !go.destroyed).ToArray();
        }

        /// <summary>
        /// A unit quad: a mesh renderer and a thin box collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // This stub gives the quad a mesh renderer and a box collider 0.01 deep; Unity's quad
            // primitive gets a mesh filter, a mesh renderer and a mesh collider.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.01f);
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner.transform; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public bool CompareTag(string tag) { return owner.CompareTag(tag); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        /// <summary>
        /// Called by the engine after Instantiate copied this engine component's settings.
        /// </summary>
        internal virtual void OnCloned()
        {
        }

        /// <summary>
        /// Called by the engine once a frame, after the scripts' Update, for engine components
        /// that move on by themselves.
        /// </summary>
        internal virtual void EngineUpdate()
        {
        }
    }

    public class Behaviour : Component
    {
        public virtual bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Calls the named method, even a private one, after time seconds of game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        }

        /// <summary>
        /// Runs the routine up to its first yield at once; the engine resumes it later.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Resume(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        Quaternion rotationInParent = Quaternion.identity;

        /// <summary>
        /// Kept normalized; a zero quaternion becomes the identity.
        /// </summary>
        public Quaternion localRotation
        {
            get { return rotationInParent; }
            set { rotationInParent = Quaternion.Normalize(value); }
        }
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Setting the parent keeps the world position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        internal Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }
}
