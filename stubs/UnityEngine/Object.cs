// A stand-in for Unity's engine: objects, components, the lifecycle calls and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj, float t = 0)
        {
            // A component passed here takes its whole GameObject with it in this stub, unlike
            // Unity, which removes only that component.
            EngineLoop.destroys.Add((obj as GameObject ?? ((Component)obj).gameObject, Time.time + t));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only attached MonoBehaviours are searched here, in attach order, unlike Unity, which
            // also finds other Object types and promises no order.
            return EngineLoop.behaviours.OfType<T>().Where(b => (b as Component).gameObject.activeInHierarchy).ToArray();
        }

        /// <summary>
        /// Copies a GameObject with its children; the copy's components get the public and
        /// [SerializeField] fields, UnityEvents left fresh and references into the copy remapped.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, map);
            // Only MonoBehaviour fields are carried over; other components start as new instances,
            // keeping only the Transform's localScale, whereas Unity copies their serialized state
            // too.
            foreach (var pair in map.Where(p => p.Key is MonoBehaviour))
            {
                for (var type = pair.Key.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.FieldType.Namespace != "UnityEngine.Events")
                        {
                            var value = field.GetValue(pair.Key);
                            field.SetValue(pair.Value, value is Object obj && map.ContainsKey(obj) ? map[obj] : value);
                        }
                    }
                }
            }
            GameObject.Refresh(copy.transform);
            return (T)map[original];
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.active = original.active;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, destroyed;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Refresh(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Attach(new T());
            Refresh(transform);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.behaviours.Add(behaviour);
            }
            return component;
        }

        /// <summary>
        /// Calls Awake the first time a behaviour is active, and OnEnable or OnDisable when its
        /// activity in the hierarchy changes, for this object and its children.
        /// </summary>
        internal static void Refresh(Transform transform)
        {
            var isActive = transform.gameObject.activeInHierarchy;
            foreach (var behaviour in transform.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (isActive && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    behaviour.Call("Awake");
                }
                if (isActive != behaviour.enabledNow)
                {
                    behaviour.enabledNow = isActive;
                    behaviour.Call(isActive ? "OnEnable" : "OnDisable");
                }
            }
            foreach (var child in transform.children.ToArray())
            {
                Refresh(child);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            // Inactive children are searched too in this stub, unlike Unity, whose
            // GetComponentInChildren without includeInactive skips inactive GameObjects.
            return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                SetParent(value);
                GameObject.Refresh(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        internal bool IsIn(Transform root)
        {
            return this == root || (parentTransform != null && parentTransform.IsIn(root));
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        public void Invoke(string methodName, float time)
        {
            EngineLoop.invokes.Add((this, methodName, Time.time + time));
        }

        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>
    /// The host's hook: each frame runs due Starts and the Updates, then due Invokes, then due
    /// Destroys.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(GameObject gameObject, float at)> destroys = new List<(GameObject, float)>();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy).ToArray())
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("Start");
                }
                behaviour.Call("Update");
            }
            foreach (var due in invokes.Where(i => i.at <= Time.time).ToArray())
            {
                invokes.Remove(due);
                due.behaviour.Call(due.method);
            }
            foreach (var due in destroys.Where(d => d.at <= Time.time).ToArray())
            {
                destroys.Remove(due);
                due.gameObject.destroyed = true;
                due.gameObject.transform.parent = null;
                // Destroyed behaviours never get OnDestroy in this stub, unlike Unity, which calls
                // it.
                behaviours.RemoveAll(b => b.transform.IsIn(due.gameObject.transform));
                invokes.RemoveAll(i => i.behaviour.transform.IsIn(due.gameObject.transform));
            }
        }
    }
}
