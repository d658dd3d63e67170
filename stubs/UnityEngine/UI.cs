/*
 * Stand-in for the Unity engine, which is not on these machines; it leaves out rendering, physics
 * and sound. The UI (UnityEngine.UI), whose elements keep their values, and scene management.
 * SceneManager builds the scenes that the start registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
  public class Image : Behaviour
  {
    public Sprite sprite;
    public Color color = new Color(1, 1, 1);
  }

  public class Text : Behaviour
  {
    public string text = string.Empty;
  }

  public class Slider : Behaviour
  {
    public float value;
  }

  public class Button : Behaviour
  {
    public bool interactable = true;
  }

  public class Dropdown : Behaviour
  {
    public class OptionData
    {
      public string text;
      public OptionData(string text) => this.text = text;
    }

    public int value;
    public List<OptionData> options = new List<OptionData>();
    public void AddOptions(List<OptionData> added) => options.AddRange(added);
  }
}

namespace UnityEngine.SceneManagement
{
  public enum LoadSceneMode { Single, Additive }

  public static class SceneManager
  {
    // The start registers how each scene is built.
    public static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
    internal static string loading;

    // Builds the scene, then wakes its objects; Single first destroys the open scenes.
    public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
    {
      if (!Builders.TryGetValue(name, out var build))
      {
        Debug.LogError("Scene '" + name + "' couldn't be loaded");
        return;
      }
      if (mode == LoadSceneMode.Single)
        Engine.Objects.ToList().ForEach(Object.Destroy);
      loading = name;
      build();
      loading = null;
      foreach (var gameObject in Engine.Objects.Where(o => o.scene == name).ToArray())
        Engine.Awaken(gameObject);
    }

    // Destroys the scene's objects, with the copies made from them.
    public static void UnloadSceneAsync(string name) =>
      Engine.Objects.Where(o => o.scene == name).ToList().ForEach(Object.Destroy);
  }
}
