/*
 * Stand-in for the Unity engine, which is not on these machines; it leaves out rendering, physics
 * and sound. The built-in components, each keeping its values plainly. The Animator sends the
 * events that the start registers for a trigger's clip, on scaled time, in the frames after the
 * trigger is set.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public class Camera : Behaviour
  {
    public int targetDisplay;
  }

  public class Canvas : Behaviour
  {
    public int targetDisplay;
  }

  public class Rigidbody : Component
  {
    public Vector3 velocity, angularVelocity;
    public bool isKinematic;
  }

  public class Collider : Component { }

  public class Collision
  {
    public Collider collider;
  }

  public struct JointSpring
  {
    public float spring, damper, targetPosition;
  }

  public class HingeJoint : Component
  {
    public JointSpring spring;
    public bool useSpring;
  }

  public class Material
  {
    readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
    public void SetColor(string name, Color value) => colors[name] = value;
  }

  public class Renderer : Component
  {
    Material instance;
    public Material material => instance ??= new Material();
  }

  public class SpriteRenderer : Renderer
  {
    public Color color = new Color(1, 1, 1);
  }

  public class Sprite : Object { }

  // Play only records that it was asked.
  public class AudioSource : Behaviour
  {
    public float pitch = 1, volume = 1;
    public bool isPlaying;
    public int plays;
    public void Play() => plays++;
  }

  public class Animator : Behaviour
  {
    readonly Dictionary<string, List<(float time, string function)>> clips = new Dictionary<string, List<(float, string)>>();
    readonly HashSet<string> triggers = new HashSet<string>();
    List<(float time, string function)> playing = new List<(float, string)>();

    // The start registers the events of the clip that a trigger plays.
    public void AddEvent(string trigger, float time, string function)
    {
      if (!clips.ContainsKey(trigger))
        clips[trigger] = new List<(float, string)>();
      clips[trigger].Add((time, function));
    }

    public void SetTrigger(string name) => triggers.Add(name);

    // Drops a trigger that has not played yet.
    public void ResetTrigger(string name) => triggers.Remove(name);

    internal void Advance(float step)
    {
      playing = playing.Select(e => (e.time - step, e.function)).ToList();
      var due = playing.Where(e => e.time <= 0).ToList();
      playing.RemoveAll(e => e.time <= 0);
      foreach (var trigger in triggers)
        if (clips.TryGetValue(trigger, out var events))
          playing.AddRange(events);
      triggers.Clear();
      foreach (var e in due)
        gameObject.SendMessage(e.function);
    }
  }
}
