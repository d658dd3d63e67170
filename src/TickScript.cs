/*
 * A tick box on the control panel: a click flips Enabled and tells OnEnableChanged.
 */
using UnityEngine;

public class TickScript : MonoBehaviour
{
  public bool Enabled = true;
  public System.Action<bool> OnEnableChanged;

  public void OnClick()
  {
    Enabled = !Enabled;
    if(OnEnableChanged != null)
      OnEnableChanged(Enabled);
  }
}
