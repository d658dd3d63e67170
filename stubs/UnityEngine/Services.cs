/*
 * Stand-in for the Unity engine, which is not on these machines; it leaves out rendering, physics
 * and sound. The engine's services: Time, Debug, PlayerPrefs (kept in a small file next to the
 * program), Input (answering from the keys, buttons and axes that the start holds), Resources
 * (asset files under Resources/ next to the program), Display and Application.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
  public static class Time
  {
    public static float deltaTime, timeScale = 1, realtimeSinceStartup;
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.Error.WriteLine(message);
  }

  public static class PlayerPrefs
  {
    static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

    public static int GetInt(string key) => Read().TryGetValue(key, out var value) ? value : 0;

    public static void SetInt(string key, int value)
    {
      var all = Read();
      all[key] = value;
      File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
    }

    static Dictionary<string, int> Read() => !File.Exists(file) ? new Dictionary<string, int>() :
      File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
  }

  public enum KeyCode { None, A, C, D, E, K, L, Q, S, W, X, Z, Escape,
    Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9 }

  public static class Input
  {
    // What the start holds: keys, and the external controller's buttons and axes.
    public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
    public static readonly HashSet<string> Buttons = new HashSet<string>();
    static HashSet<KeyCode> previous = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

    internal static void NextFrame()
    {
      down = new HashSet<KeyCode>(Keys.Except(previous));
      previous = new HashSet<KeyCode>(Keys);
    }

    public static bool GetKey(KeyCode key) => Keys.Contains(key);
    public static bool GetKey(string name) => Enum.TryParse(name, true, out KeyCode key) && GetKey(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetButton(string name) => Buttons.Contains(name);
    public static float GetAxis(string name) => Buttons.Contains(name) ? 1 : 0;
  }

  // An asset file is JSON naming its class in m_Script and its name in m_Name, with the class's
  // fields: enums by name, a sprite by its name alone.
  public static class Resources
  {
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { Converters = { new JsonStringEnumConverter() } };

    public static Object[] LoadAll(string path, Type type)
    {
      var found = new List<Object>();
      foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources", path), "*.json", SearchOption.AllDirectories))
      {
        var json = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
        if (json.GetProperty("m_Script").GetString() != type.Name)
          continue;
        if (!assets.TryGetValue(file, out var asset))
          assets[file] = asset = Load(json, type);
        found.Add(asset);
      }
      return found.ToArray();
    }

    static Object Load(JsonElement json, Type type)
    {
      var asset = (Object)Activator.CreateInstance(type);
      asset.name = json.GetProperty("m_Name").GetString();
      foreach (var property in json.EnumerateObject())
      {
        var field = type.GetField(property.Name);
        if (field != null)
          field.SetValue(asset, field.FieldType == typeof(Sprite) ? new Sprite { name = property.Value.GetString() }
            : property.Value.Deserialize(field.FieldType, options));
      }
      return asset;
    }

    // Returns the loaded assets of that type, in an array of that type.
    public static Object[] FindObjectsOfTypeAll(Type type)
    {
      var found = assets.Values.Where(type.IsInstanceOfType).ToArray();
      var typed = (Object[])Array.CreateInstance(type, found.Length);
      Array.Copy(found, typed, found.Length);
      return typed;
    }
  }

  public class Display
  {
    public bool active;
    public static Display[] displays = { new Display { active = true }, new Display() };
    public void Activate() => active = true;
  }

  public static class Application
  {
    public static void Quit() => Engine.Quit = true;
  }
}
