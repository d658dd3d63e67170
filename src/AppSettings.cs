/*
 * Holds app-wide settings as a singleton. The screen choice is stored in PlayerPrefs, and every
 * change is broadcast to listeners.
 */
using UnityEngine;

public enum EScreenConfig { Single = 0, DoubleappHorizontal = 1 }

public delegate void ScreenConfigDelegate(EScreenConfig new_screen_config);

/* Global settings for the application */
public class AppSettings : MonoBehaviour
{
  // Singleton
  public static AppSettings Instance;
  private void Awake()
  {
    // The first instance becomes Instance, and later ones only log an error.
    if(AppSettings.Instance == null) {
      AppSettings.Instance = this;
    } else {
      Debug.LogError("Multiple AppSettings instances detected in the scene!");
    }
  }

  /* The screen settings */
  public EScreenConfig ScreenConfig 
  {
    get 
    {
      // With no saved value, GetInt returns 0, so the enum value 0 is used.
      return (EScreenConfig)PlayerPrefs.GetInt("ScreenConfig");
    }

    set
    {
      PlayerPrefs.SetInt("ScreenConfig", (int)value);
      if(OnScreenConfigChanged != null)
        OnScreenConfigChanged(value);
    }
  }

  public event ScreenConfigDelegate OnScreenConfigChanged;
}
