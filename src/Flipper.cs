/*
 * Drives a flipper by setting its hinge spring's target every frame. The target is the pressed
 * angle while any bound input is active, and the rest angle otherwise.
 */
using UnityEngine;

/* Flipper */
public class Flipper : MonoBehaviour
{
  public HingeJoint HingeJoint;
  public float pressedPosition = 45.0f;
  public float restPosition;
  public float hitStrength = 1000.0f;
  public float flipperDamper = 150.0f;
  public System.Collections.Generic.List<InputAction> buttons;
  public AudioSource AudioUp;
  public AudioSource AudioDown;
  public bool prevPressed;

  private void Update()
  {
    JointSpring spring = new JointSpring();
    spring.spring = hitStrength;
    spring.damper = flipperDamper;

    bool pressed = false;
    // While Ball.paused is set no input is read, so the flipper returns to rest.
    if (!Ball.paused)
    {
      foreach (var action in buttons)
      {
        if (InputAdapter.Instance.IsActionActive(action))
        {
          pressed = true;
          break;
        }
      }
    }

    // Sounds play only on changes, compared with last frame's prevPressed: up when a press starts
    // and down when it ends.
    if (pressed && !prevPressed)
    {
      AudioUp.Play();
    }
    else if(!pressed && prevPressed)
    {
      AudioDown.Play();
    }
    
    if (pressed)
    {
      spring.targetPosition = pressedPosition;
    }
    else
    {
      spring.targetPosition = restPosition;
    }

    prevPressed = pressed;
    HingeJoint.spring = spring;
    HingeJoint.useSpring = true;
  }
}
