/*
 * Shows the live state of the nine input actions by tinting one sprite per action each frame: red
 * while InputReader reports the action active, green otherwise. Bt0 through Bt8 pair with actions
 * _0 through _8 in order. Every sprite is rewritten every frame, so colours set on them elsewhere
 * are overwritten.
 */
using UnityEngine;

public class DebugVisualizer : MonoBehaviour
{
    /// <summary>
    /// Must be assigned in the inspector, because Update reads it every frame without a null check.
    /// </summary>
    public InputAdapter InputReader = null;

    public SpriteRenderer Bt0;
    public SpriteRenderer Bt1;
    public SpriteRenderer Bt2;
    public SpriteRenderer Bt3;
    public SpriteRenderer Bt4;
    public SpriteRenderer Bt5;
    public SpriteRenderer Bt6;
    public SpriteRenderer Bt7;
    public SpriteRenderer Bt8;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    // Reads the pressed flags that InputAdapter rebuilds in its own Update, so depending on
	    // script execution order the shown state may lag by one frame.
	    if (InputReader.IsActionActive(InputAction._0))
        {
            Bt0.color = Color.red;
        }
        else
        {
            Bt0.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._1))
        {
            Bt1.color = Color.red;
        }
        else
        {
            Bt1.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._2))
        {
            Bt2.color = Color.red;
        }
        else
        {
            Bt2.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._3))
        {
            Bt3.color = Color.red;
        }
        else
        {
            Bt3.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._4))
        {
            Bt4.color = Color.red;
        }
        else
        {
            Bt4.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._5))
        {
            Bt5.color = Color.red;
        }
        else
        {
            Bt5.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._6))
        {
            Bt6.color = Color.red;
        }
        else
        {
            Bt6.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._7))
        {
            Bt7.color = Color.red;
        }
        else
        {
            Bt7.color = Color.green;
        }

        if (InputReader.IsActionActive(InputAction._8))
        {
            Bt8.color = Color.red;
        }
        else
        {
            Bt8.color = Color.green;
        }
    }
}
