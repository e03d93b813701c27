// Stand-in for the Unity engine, with no scene, frame loop, sound or children: AddComponent runs Awake, as the
// engine does, and SendMessage a method on each component (the example runs Start, as the first frame does).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661 // == says a destroyed object is null, as Unity's does
    public class Object
    {
        private bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// Takes effect at once here, whereas Unity destroys the object only after the current
        /// frame's update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
                gameObject.components.ForEach(component => component.destroyed = true);
        }

        public static bool operator ==(Object x, Object y) => (x is null || x.destroyed) && (y is null || y.destroyed) || ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            component.Run("Awake");
            return component;
        }

        public T[] GetComponentsInChildren<T>() => components.OfType<T>().ToArray();

        public void SendMessage(string methodName) => components.ToList().ForEach(component => component.Run(methodName));
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal void Run(string methodName) => GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
    }

    public class MonoBehaviour : Component { }

    public class AudioSource : Component
    {
        /// <summary>
        /// Stores any value, whereas Unity's AudioSource.volume clamps to the range 0 to 1.
        /// </summary>
        public float volume { get; set; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }
}
