// Stand-in for UnityEngine: objects, game objects and their components, assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object obj) => !(obj == null);

        public static bool operator ==(Object a, Object b)
        {
            bool aGone = (object)a == null || a.destroyed;
            bool bGone = (object)b == null || b.destroyed;
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, which defers destruction until after the current update loop, this stub
        /// marks the object destroyed, detaches components and calls OnDestroy at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    Destroy(component);
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                Call(component, "OnDestroy");
            }
        }

        /// <summary>
        /// This stub copies only game objects, keeps the source's name where Unity appends
        /// "(Clone)", copies position but not rotation, and shares reference fields through a
        /// shallow clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject;
            GameObject copy = new GameObject(source.name);
            copy.transform.position = source.transform.position;
            foreach (Component component in source.components.Where(component => !(component is Transform)))
            {
                copy.components.Add(component.CloneTo(copy));
            }
            foreach (Component component in copy.components.ToArray())
            {
                Call(component, "Awake");
            }
            return copy as T;
        }

        internal static void Call(Component component, string method)
        {
            component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject() : this("GameObject")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        // A prefab is built inactive: its components wake when it is instantiated.
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only the flag changes here, whereas Unity wakes the components when the object is
        /// activated.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeSelf)
            {
                Call(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // The stand-in's objects have no children: a search of the children is a search of the object itself.
        public T GetComponentInChildren<T>() => GetComponent<T>();

        public T[] GetComponentsInChildren<T>() => GetComponents<T>();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        internal Component CloneTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 forward => rotation * Vector3.forward;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Sprite : Object
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity returns null for an unknown shader name, but this stub always makes a new one.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color;
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // The bundles' art is missing: each path holds a blank asset of the asked type.
        public static AssetBundle LoadFromStream(Stream stream) => stream == null ? null : new AssetBundle();

        public T LoadAsset<T>(string path) where T : Object, new()
        {
            if (!assets.TryGetValue(path, out Object asset))
            {
                asset = assets[path] = new T { name = path };
            }
            return (T)asset;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        static Resources()
        {
            GameObject indicator = new GameObject("WoodSpriteIndicator");
            indicator.AddComponent<SpriteRenderer>();
            indicator.AddComponent<TMPro.TextMeshPro>();
            assets["Prefabs/WoodSpriteIndicator"] = indicator;
        }

        /// <summary>
        /// Unity returns null for a path with no asset, but this stub makes and caches a blank one.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            if (!assets.TryGetValue(path, out Object asset))
            {
                asset = assets[path] = new T { name = path };
            }
            return (T)asset;
        }
    }
}
