/*
 * Stand-in for the Unity engine, which is not on these machines; it leaves out rendering, physics
 * and sound. Objects, components, Instantiate and Destroy, and the messages that the engine sends
 * to scripts (Awake, Start, Update, SendMessage), with an exception in one logged as Unity does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
  public class Object
  {
    public string name;
    internal bool destroyed;

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b) =>
      ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Only the same instance is equal here, so a destroyed object's Equals(null) is false; Unity's
    /// Equals treats a destroyed object as equal to null, as == does.
    /// </summary>
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // Copies the object and its components' public fields; a reference to one of the original's
    // own components points at the copy's. The copy belongs to the original's scene.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
      var copy = new GameObject(original.name + "(Clone)") { scene = original.scene };
      foreach (var component in original.components.Skip(1))
        copy.Attach((Component)Activator.CreateInstance(component.GetType()));
      for (int i = 0; i < copy.components.Count; i++)
        foreach (var field in copy.components[i].GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
          // A list or other reference held in a public field is shared with the original, and
          // non-public fields keep their defaults; Unity's cloning gives the copy its own lists
          // and copies private serialized fields too.
          var value = field.GetValue(original.components[i]);
          if (value is Component own && ReferenceEquals(own.gameObject, original))
            value = copy.components[original.components.IndexOf(own)];
          field.SetValue(copy.components[i], value);
        }
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      Engine.Awaken(copy);
      return copy;
    }

    /// <summary>
    /// Takes effect at once and sends no OnDestroy; Unity destroys the object at the end of the
    /// frame and calls OnDestroy.
    /// </summary>
    public static void Destroy(Object obj)
    {
      obj.destroyed = true;
      if (obj is GameObject gameObject)
      {
        Engine.Objects.Remove(gameObject);
        foreach (var component in gameObject.components)
          component.destroyed = true;
      }
    }
  }

  public sealed class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    internal string scene = SceneManager.loading;
    public bool activeSelf { get; private set; } = true;
    public Transform transform => (Transform)components[0];

    public GameObject(string name)
    {
      this.name = name;
      Attach(new Transform());
      Engine.Objects.Add(this);
    }

    internal Component Attach(Component component)
    {
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public T AddComponent<T>() where T : Component, new()
    {
      var component = (T)Attach(new T());
      Engine.Awaken(this);
      return component;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
      activeSelf = value;
      Engine.Awaken(this);
    }

    /// <summary>
    /// A message no script handles is dropped silently; Unity's SendMessage logs an error by
    /// default when nothing receives it.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
      foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
        Engine.Send(behaviour, methodName, value);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;

    // Runs at once up to the first yield, then resumes once a frame.
    public void StartCoroutine(IEnumerator routine)
    {
      if (routine.MoveNext())
        Engine.Coroutines.Add((this, routine));
    }
  }

  public class ScriptableObject : Object { }

  public class CreateAssetMenuAttribute : Attribute
  {
    public string fileName { get; set; }
    public string menuName { get; set; }
    public int order { get; set; }
  }

  public class Transform : Component
  {
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
  }

  // The frames: the start calls Frame with a time step.
  public static class Engine
  {
    public static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> Coroutines = new List<(MonoBehaviour, IEnumerator)>();
    public static bool Quit;

    public static void Frame(float step)
    {
      Time.deltaTime = step * Time.timeScale;
      Time.realtimeSinceStartup += step;
      Input.NextFrame();
      foreach (var behaviour in Live<MonoBehaviour>())
        if (!behaviour.started && Runs(behaviour))
        {
          behaviour.started = true;
          Send(behaviour, "Start");
        }
      foreach (var behaviour in Live<MonoBehaviour>())
        if (behaviour.started && Runs(behaviour))
          Send(behaviour, "Update");
      foreach (var coroutine in Coroutines.ToArray())
        if (coroutine.owner.destroyed || !coroutine.routine.MoveNext())
          Coroutines.Remove(coroutine);
      foreach (var animator in Live<Animator>())
        if (Runs(animator))
          animator.Advance(Time.deltaTime);
    }

    static T[] Live<T>() => Objects.SelectMany(o => o.components).OfType<T>().ToArray();

    static bool Runs(Behaviour behaviour) =>
      behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeSelf;

    // Awake, once, for the scripts of an active object in the frames, unless a scene is loading.
    internal static void Awaken(GameObject gameObject)
    {
      if (SceneManager.loading != null || !gameObject.activeSelf || !Objects.Contains(gameObject))
        return;
      foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
        if (!behaviour.awoken)
        {
          behaviour.awoken = true;
          Send(behaviour, "Awake");
        }
    }

    internal static void Send(Component component, string method, object value = null)
    {
      var target = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (target == null || component.destroyed)
        return;
      try
      {
        target.Invoke(component, target.GetParameters().Length == 0 ? null : new[] { value });
      }
      catch (TargetInvocationException e)
      {
        Debug.LogError(e.InnerException);
      }
    }
  }
}
