/*
 * Points a camera or canvas on the same object at the display chosen in AppSettings, both at start
 * and after every later change.
 */
using UnityEngine;

public class CameraDisplayChanger : MonoBehaviour
{
  private Camera ControlledCamera;
  public Canvas ControlledCanvas;

  private void Awake()
  {
    if(ControlledCamera == null)
    {
      ControlledCamera = GetComponent<Camera>();
    }

    if(ControlledCanvas == null)
    {
      ControlledCanvas = GetComponent<Canvas>();
    }

    // If neither component is present the script disables itself, so Start never runs to
    // subscribe.
    if(ControlledCamera == null && ControlledCanvas == null)
    {
      enabled = false;
      return;
    }
  }

  private void Start()
  {
    AppSettings.Instance.OnScreenConfigChanged += OnScreenConfigChanged;

    // Force configuration
    OnScreenConfigChanged(AppSettings.Instance.ScreenConfig);
  }

  void OnScreenConfigChanged(EScreenConfig new_config)
  {
    if(ControlledCamera != null)
      ControlledCamera.targetDisplay = (int)new_config;

    if(ControlledCanvas != null)
      ControlledCanvas.targetDisplay = (int)new_config;
  }
}
