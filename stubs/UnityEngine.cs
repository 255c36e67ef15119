// Stand-in for the Unity engine, the host that runs the camera script: only the members that src/
// and the example call. It draws nothing; MonoBehaviour.Frame plays one engine frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class RequireComponent : Attribute
{
    public RequireComponent(Type type) { }
}

public class GameObject
{
    private readonly List<Component> components = new List<Component>();

    /// <summary>
    /// Unlike Unity, adding a component here calls no Awake or OnEnable; Start runs only at the
    /// next Frame call.
    /// </summary>
    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour behaviour)
        {
            MonoBehaviour.toStart.Add(behaviour);
        }
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SendMessage(string methodName, object value)
    {
        foreach (Component component in components.ToArray())
        {
            MethodInfo method = component.GetType().GetMethod(methodName, Component.AnyInstance);
            // A component without the method is skipped silently here, whereas Unity's SendMessage
            // by default logs an error when no receiver is found.
            method?.Invoke(component, method.GetParameters().Length == 1 ? new[] { value } : null);
        }
    }
}

public class Component
{
    internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public GameObject gameObject { get; internal set; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Camera : Component
{
    public int pixelWidth;
    public int pixelHeight;
}

public class Coroutine
{
    internal IEnumerator routine;
}

public class WaitForEndOfFrame { }

public class MonoBehaviour : Component
{
    internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
    private static readonly List<Coroutine> running = new List<Coroutine>();

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine coroutine = new Coroutine { routine = routine };
        if (routine.MoveNext())
        {
            running.Add(coroutine);
        }
        return coroutine;
    }

    public void StopCoroutine(Coroutine coroutine) => running.Remove(coroutine);

    // Starts the behaviours added since the last frame, then resumes once each coroutine that was
    // waiting before this frame.
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Coroutine[] waiting = running.ToArray();
        MonoBehaviour[] starting = toStart.ToArray();
        toStart.Clear();
        foreach (MonoBehaviour behaviour in starting)
        {
            behaviour.GetType().GetMethod("Start", AnyInstance)?.Invoke(behaviour, null);
        }
        foreach (Coroutine coroutine in waiting)
        {
            // Any yielded value, WaitForEndOfFrame included, resumes at the next Frame call here;
            // Unity resumes a WaitForEndOfFrame yield at the end of the same frame.
            if (running.Contains(coroutine) && !coroutine.routine.MoveNext())
            {
                running.Remove(coroutine);
            }
        }
    }
}

public static class Time
{
    public static float deltaTime;
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class AnimationCurve
{
    private float timeStart, valueStart, timeEnd, valueEnd;

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
        new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };

    public float Evaluate(float time) => Mathf.Lerp(valueStart, valueEnd, (time - timeStart) / (timeEnd - timeStart));
}
