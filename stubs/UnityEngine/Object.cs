// Stand-in for the Unity engine: objects, game objects, components and transforms, with Unity's
// rules for prefabs, waking, destroying and the scene's roots.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool IsAlive => !destroyed;

        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && obj.IsAlive;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var prefab = original as GameObject ?? ((Component)(Object)original).gameObject;
            var clone = new GameObject(prefab.name + "(Clone)", null);
            // Unlike Unity, the copy is not cloned from the original: the prefab's build action
            // runs again on it, so later changes to the prefab are lost, and an object made
            // without build cannot be copied.
            prefab.build(clone);
            if (parent != null)
                clone.transform.SetParent(parent);
            else
                GameObject.roots.Add(clone);
            // The copy is always active, whereas Unity keeps the original's active state.
            clone.SetActive(true);
            return original is GameObject ? (T)(Object)clone : (T)(Object)clone.GetComponent(original.GetType());
        }

        /// <summary>
        /// Only GameObjects can be destroyed here; Unity can also destroy a single component.
        /// </summary>
        public static void Destroy(Object obj) => GameObject.pendingDestroy.Add((GameObject)obj);

        public static void DestroyImmediate(Object obj)
        {
            var go = (GameObject)obj;
            if (go.destroyed)
                return;
            go.destroyed = true;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().Where(b => b.awake))
                behaviour.Call("OnDestroy");
            foreach (var child in go.transform.children.ToArray())
                DestroyImmediate(child.gameObject);
            go.transform.SetParent(null);
            GameObject.roots.Remove(go);
        }

        public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? ((Component)target).gameObject).kept = true;
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal readonly Action<GameObject> build;
        internal bool kept;

        public GameObject(string name) : this(name, null)
        {
            activeSelf = true;
            roots.Add(this);
        }

        /// <summary>
        /// A prefab: built once, inactive and outside every scene; Instantiate builds each copy with build.
        /// </summary>
        public GameObject(string name, Action<GameObject> build)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            if (build == null)
                return;
            this.build = build;
            build(this);
            Resources.prefabs[name] = this;
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; }

        internal bool activeInHierarchy => activeSelf && (transform.parent == null ? roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && field.FieldType.IsSerializable
                    && field.FieldType.GetConstructor(Type.EmptyTypes) != null && field.GetValue(component) == null)
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
            components.Add(component);
            Wake();
            return component;
        }

        internal void Wake()
        {
            if (!activeInHierarchy)
                return;
            foreach (var behaviour in components.OfType<MonoBehaviour>().Where(b => !b.awake).ToArray())
            {
                behaviour.awake = true;
                behaviour.Call("Awake");
            }
            foreach (var child in transform.children.ToArray())
                child.gameObject.Wake();
        }

        internal IEnumerable<MonoBehaviour> Behaviours()
        {
            if (!activeSelf || destroyed)
                return Enumerable.Empty<MonoBehaviour>();
            return components.OfType<MonoBehaviour>().Concat(transform.children.SelectMany(c => c.gameObject.Behaviours()));
        }

        internal static List<MonoBehaviour> Live() => roots.SelectMany(r => r.Behaviours()).ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool IsAlive => gameObject.IsAlive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Only MonoBehaviours are found, unlike Unity, which also returns components such as
        /// Transform.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => gameObject.Behaviours().OfType<T>().ToArray();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            // Unity makes an object with no parent a scene root; here SetParent(null) leaves it
            // outside the roots.
            GameObject.roots.Remove(gameObject);
            parent = newParent;
            newParent?.children.Add(this);
            gameObject.Wake();
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
                if ((found = found?.children.FirstOrDefault(c => c.name == part)) == null)
                    return null;
            return found;
        }
    }

    public class RectTransform : Transform
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool awake;
        internal bool started;

        internal void Call(string message)
        {
            try
            {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
