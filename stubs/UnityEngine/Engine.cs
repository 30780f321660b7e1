// Stands in for the Unity engine: the members that the mod and the game call, and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Exact comparison here, whereas Unity's Vector2 == treats vectors within a small
        /// tolerance as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    }

    public class Transform
    {
        public Vector2 position;
    }

    public class Collider2D
    {
    }

    public static class Input
    {
        public static string inputString = "";
    }

    public class WaitForSecondsRealtime
    {
        public DateTime until;

        public WaitForSecondsRealtime(float seconds)
        {
            until = DateTime.Now.AddSeconds(seconds);
        }
    }

    public class GameObject
    {
        public Transform transform = new Transform();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            Engine.Components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        /// <summary>
        /// Only this component gets the call, and a missing method is skipped silently; Unity calls
        /// it on every MonoBehaviour of the GameObject and by default logs an error when none has
        /// it.
        /// </summary>
        public void SendMessage(string name, object value) => Engine.Send(this, name, value);
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(routine);

        public static T[] FindObjectsOfType<T>() => Engine.Components.OfType<T>().ToArray();
    }

    public static class Engine
    {
        public static List<Component> Components = new List<Component>();
        static List<IEnumerator> waiting = new List<IEnumerator>();
        static int started;

        public static void Frame(string input)
        {
            Input.inputString = input;
            for (; started < Components.Count; started++)
                Send(Components[started], "Start");
            foreach (Component component in Components.ToArray())
                Send(component, "Update");
            foreach (Component component in Components.ToArray())
                Send(component, "LateUpdate");
            foreach (IEnumerator routine in waiting.ToArray())
            {
                if (routine.Current is WaitForSecondsRealtime wait && wait.until > DateTime.Now)
                    continue;
                waiting.Remove(routine);
                Resume(routine);
            }
        }

        public static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext())
                waiting.Add(routine);
        }

        public static void Send(Component component, string name, params object[] args)
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            component.GetType().GetMethod(name, flags)?.Invoke(component, args);
        }
    }
}
