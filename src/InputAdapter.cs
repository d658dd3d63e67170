/*
 * Merges three input sources into nine pressed flags and notifies listeners when any flag changes:
 * the numeric keypad, the letter keys and a named-button controller. Each frame while IsAsyncInput
 * is set, Update copies the flags into PrevActions, clears them, and lets every reader set the
 * flags for held inputs. It then compares old and new flags and calls each registered callback on
 * any difference. HackCleanInputs makes GetActiveActions report nothing until the next detected
 * change.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputAdapter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently woken instance wins.
    /// </summary>
    public static InputAdapter Instance = null;

    public delegate void VoidSignal();
    /// <summary>
    /// Callbacks run in list order on every detected change; GameManager adds its handler here in
    /// Start.
    /// </summary>
    public List<VoidSignal> OnActionChanged = new List<VoidSignal>();
    /// <summary>
    /// When false, Update reads nothing, so the flags stay as last set and no change is signalled.
    /// </summary>
    public bool IsAsyncInput = true;

    private const int NumActions = 9;
    /// <summary>
    /// Indexed by (int)InputAction, so _0 to _8 must map to 0 to 8 to stay within the nine slots.
    /// </summary>
    private bool[] IsActionPressed = new bool[NumActions];
    private bool[] PrevActions = new bool[NumActions];

    /// <summary>
    /// While true, GetActiveActions returns an empty list; only SignalIfChanged clears it, and only
    /// when the flags change.
    /// </summary>
    private bool input_hack = false;

    public void HackCleanInputs()
    {
        input_hack = true;
    }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Saving the current flags before clearing them is what lets SignalIfChanged compare this
    /// frame with the last.
    /// </summary>
    void ResetInputState()
    {
        for (var idx = 0; idx < NumActions; ++idx)
        {
            PrevActions[idx] = IsActionPressed[idx];
            IsActionPressed[idx] = false;
        }
    }

    void Start()
    {
        ResetInputState();
    }

    public List<InputAction> GetActiveActions()
    {
        List<InputAction> activeActions = new List<InputAction>();

        // HackCleanInputs sets this, and GameManager.CreateNewPuzzle calls it, so keys still held
        // from a solved puzzle report nothing until some input changes.
        if (input_hack)
        {
            return activeActions;
        }

        // Builds the list in index order, so actions come out sorted from _0 to _8 with no
        // duplicates.
        for (var idx = 0; idx < NumActions; ++idx)
        {
            if (IsActionPressed[idx])
            {
                if (idx == (int)InputAction._0)
                {
                    activeActions.Add(InputAction._0);
                }
                else if (idx == (int)InputAction._1)
                {
                    activeActions.Add(InputAction._1);
                }
                else if (idx == (int)InputAction._2)
                {
                    activeActions.Add(InputAction._2);
                }
                else if (idx == (int)InputAction._3)
                {
                    activeActions.Add(InputAction._3);
                }
                else if (idx == (int)InputAction._4)
                {
                    activeActions.Add(InputAction._4);
                }
                else if (idx == (int)InputAction._5)
                {
                    activeActions.Add(InputAction._5);
                }
                else if (idx == (int)InputAction._6)
                {
                    activeActions.Add(InputAction._6);
                }
                else if (idx == (int)InputAction._7)
                {
                    activeActions.Add(InputAction._7);
                }
                else if (idx == (int)InputAction._8)
                {
                    activeActions.Add(InputAction._8);
                }
            }
        }

        return activeActions;
    }

    /// <summary>
    /// Keypad digits 1 to 9 set actions _0 to _8; several keys may be held at once, and each sets
    /// its own flag.
    /// </summary>
    void ReadNumPad()
    {
        if (Input.GetKey(KeyCode.Keypad1))
        {
            ActionPressed(InputAction._0);
        }
        if (Input.GetKey(KeyCode.Keypad2))
        {
            ActionPressed(InputAction._1);
        }
        if (Input.GetKey(KeyCode.Keypad3))
        {
            ActionPressed(InputAction._2);
        }
        if (Input.GetKey(KeyCode.Keypad4))
        {
            ActionPressed(InputAction._3);
        }
        if (Input.GetKey(KeyCode.Keypad5))
        {
            ActionPressed(InputAction._4);
        }
        if (Input.GetKey(KeyCode.Keypad6))
        {
            ActionPressed(InputAction._5);
        }
        if (Input.GetKey(KeyCode.Keypad7))
        {
            ActionPressed(InputAction._6);
        }
        if (Input.GetKey(KeyCode.Keypad8))
        {
            ActionPressed(InputAction._7);
        }
        if (Input.GetKey(KeyCode.Keypad9))
        {
            ActionPressed(InputAction._8);
        }
    }

    /// <summary>
    /// Letter keys form three rows: Z X C set _0 to _2, A S D set _3 to _5, and Q W E set _6 to _8.
    /// </summary>
    void ReadQWE()
    {
        if (Input.GetKey(KeyCode.Z))
        {
            ActionPressed(InputAction._0);
        }
        if (Input.GetKey(KeyCode.X))
        {
            ActionPressed(InputAction._1);
        }
        if (Input.GetKey(KeyCode.C))
        {
            ActionPressed(InputAction._2);
        }
        if (Input.GetKey(KeyCode.A))
        {
            ActionPressed(InputAction._3);
        }
        if (Input.GetKey(KeyCode.S))
        {
            ActionPressed(InputAction._4);
        }
        if (Input.GetKey(KeyCode.D))
        {
            ActionPressed(InputAction._5);
        }
        if (Input.GetKey(KeyCode.Q))
        {
            ActionPressed(InputAction._6);
        }
        if (Input.GetKey(KeyCode.W))
        {
            ActionPressed(InputAction._7);
        }
        if (Input.GetKey(KeyCode.E))
        {
            ActionPressed(InputAction._8);
        }
    }

    void ReadZenrodor()
    {
        // External button controller.
        if (Input.GetButton("X"))
        {
            ActionPressed(InputAction._1);
        }
        if (Input.GetButton("W"))
        {
            ActionPressed(InputAction._7);
        }
        if (Input.GetButton("D"))
        {
            ActionPressed(InputAction._5);
        }
        if (Input.GetButton("Z"))
        {
            ActionPressed(InputAction._0);
        }
        if (Input.GetButton("C"))
        {
            ActionPressed(InputAction._2);
        }
        if (Input.GetButton("Q"))
        {
            ActionPressed(InputAction._6);
        }
        if (Input.GetButton("E"))
        {
            ActionPressed(InputAction._8);
        }
        if (Input.GetButton("A"))
        {
            ActionPressed(InputAction._3);
        }
        // Unlike the other named inputs, S is read as an axis and counts only when its value is
        // above zero.
        if (Input.GetAxis("S") > 0)
        {
            ActionPressed(InputAction._4);
        }
    }

    public void SignalIfChanged()
    {
        // Any flag that differs from the previous frame counts, whether a press or a release; the
        // scan stops at the first difference.
        var changed = false;
        for (var idx = 0; idx < NumActions; ++idx)
        {
            if (PrevActions[idx] != IsActionPressed[idx])
            {
                changed = true;
                break;
            }
        }

        if (changed)
        {
            // Clearing input_hack before calling the listeners lets them see the real pressed
            // actions again.
            input_hack = false;

            for (var idx = 0; idx < OnActionChanged.Count; ++idx)
            {
                OnActionChanged[idx]();
            }
        }
    }

    /// <summary>
    /// Calls every listener without comparing states and leaves input_hack as it is.
    /// </summary>
    public void ForceInputRefresh()
    {
        for (var idx = 0; idx < OnActionChanged.Count; ++idx)
        {
            OnActionChanged[idx]();
        }
    }

    void Update()
    {
        if (IsAsyncInput)
        {
            // The reset must run first so the readers start from cleared flags, and
            // SignalIfChanged must run last so it sees all three sources.
            ResetInputState();
            ReadNumPad();
            ReadQWE();
            ReadZenrodor();
            SignalIfChanged();
        }
    }

    public bool IsActionActive(InputAction action)
    {
        // Every listed case reads the same slot; any other value returns false instead of indexing
        // the array.
        switch (action)
        {
            case InputAction._0:
                return IsActionPressed[(int)action];
            case InputAction._1:
                return IsActionPressed[(int)action];
            case InputAction._2:
                return IsActionPressed[(int)action];
            case InputAction._3:
                return IsActionPressed[(int)action];
            case InputAction._4:
                return IsActionPressed[(int)action];
            case InputAction._5:
                return IsActionPressed[(int)action];
            case InputAction._6:
                return IsActionPressed[(int)action];
            case InputAction._7:
                return IsActionPressed[(int)action];
            case InputAction._8:
                return IsActionPressed[(int)action];
        }
        return false;
    }

    public void ActionPressed(InputAction action)
    {
        // Sets the flag for _0 to _8 and ignores other values; only ResetInputState clears flags,
        // so each reader can only add presses.
        switch (action)
        {
            case InputAction._0:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._1:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._2:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._3:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._4:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._5:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._6:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._7:
                IsActionPressed[(int)action] = true;
                break;
            case InputAction._8:
                IsActionPressed[(int)action] = true;
                break;
        }
    }
}
