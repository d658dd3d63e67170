using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour
{
    public float waitOnSuccess = 3.0f;
    public GridImagesMgr gridManager;
    public PuzzleRandomizer.SPuzzle currentPuzzle;

    public PuzzleRandomizer randomizer;

    public AudioSource AudioSuccess;

    private int num_success = 0;
    private bool flipper_active = false;

    private float flipper_time = 0;

    private float timeLeft = 5.0f;
    
    // Use this for initialization
    void Start ()
    {
        randomizer.gridManager = gridManager;

        // register callback for input handler
        InputAdapter.Instance.OnActionChanged.Add(OnActionsChanged);

        gridManager.OnFadeToGridFinished += UnloadFlipper;
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (flipper_active)
        {
            flipper_time += Time.deltaTime;

            if (flipper_time > ControlPanelScript.Instance.GetCurrentRunConfiguration().FlipperTime)
            {
                flipper_time = 0;
                flipper_active = false;
                num_success = 0;

                StopFlipper();
                CreateNewPuzzle();
            }
        }
    }

    // helper function that calculates if the users pressed the corret buttons
    // current position of the grid has to be right (corret bool value)
    // and has to be in the list of active actions of the input handler
    bool CheckMatchAndRemove(List<InputAction> actions, int x, int y, bool remove = true)
    {
        if (x == 0 && y == 0)
        {
            if (actions.Contains(InputAction._0))
            {
                if (remove)
                {
                    actions.Remove(InputAction._0);
                }
                return true;
            }
        }
        else if (x == 1 && y == 0)
        {
            if (actions.Contains(InputAction._1))
            {
                if (remove)
                {
                    actions.Remove(InputAction._1);
                }
                return true;
            }
        }
        else if (x == 2 && y == 0)
        {
            if (actions.Contains(InputAction._2))
            {
                if (remove)
                {
                    actions.Remove(InputAction._2);
                }
                return true;
            }
        }
        else if (x == 0 && y == 1)
        {
            if (actions.Contains(InputAction._3))
            {
                if (remove)
                {
                    actions.Remove(InputAction._3);
                }
                return true;
            }
        }
        else if (x == 1 && y == 1)
        {
            if (actions.Contains(InputAction._4))
            {
                if (remove)
                {
                    actions.Remove(InputAction._4);
                }
                return true;
            }
        }
        else if (x == 2 && y == 1)
        {
            if (actions.Contains(InputAction._5))
            {
                if (remove)
                {
                    actions.Remove(InputAction._5);
                }
                return true;
            }
        }
        else if (x == 0 && y == 2)
        {
            if (actions.Contains(InputAction._6))
            {
                if (remove)
                {
                    actions.Remove(InputAction._6);
                }
                return true;
            }
        }
        else if (x == 1 && y == 2)
        {
            if (actions.Contains(InputAction._7))
            {
                if (remove)
                {
                    actions.Remove(InputAction._7);
                }
                return true;
            }
        }
        else if (x == 2 && y == 2)
        {
            if (actions.Contains(InputAction._8))
            {
                if (remove)
                {
                    actions.Remove(InputAction._8);
                }
                return true;
            }
        }
        return false;
    }

    // Callback for input event
    // check if the corret keys are being pressed
    private void OnActionsChanged()
    {
        var currentActions = InputAdapter.Instance.GetActiveActions();
        bool success = true;
        SSelectionInfo info = new SSelectionInfo();

        // construct a grid object with the selections
        // this is necessary for visual feedback (red/green circle)
        info.grid = new ESelection[3, 3];

        // this case shouldnt occur
        if (currentPuzzle == null)
        {
            return;
        }

        // go through every cell and check for matches
        for (int y = 0; y < 3; y++)
        {
            for (int x = 0; x < 3; x++)
            {
                // init with none
                info.grid[x, y] = ESelection.None;

                if (currentPuzzle.cells[y, x].isSolution)
                {
                    // solution & no match -> no solution will be reached at all
                    if (!CheckMatchAndRemove(currentActions, y, x, true))
                    {
                        success = false;
                    }
                    else
                    {
                        // set valid solution visual feedback
                        info.grid[x, y] = ESelection.Right;
                    }
                }
                else
                {
                    // not solution but match -> wrong
                    if (CheckMatchAndRemove(currentActions, y, x, false))
                    {
                        // set visual feedback
                        info.grid[x, y] = ESelection.Wrong;
                    }
                }
            }
        }

        // show wright/wrong feedback
        gridManager.OnSelectionStateChanged(info);

        // success ! :D
        if (success && currentActions.Count == 0)
        {
            OnSuccess();
        }
    }

    // success callback
    void OnSuccess()
    {
        StartCoroutine(Delay(waitOnSuccess));
        AudioSuccess.Play();

        CreateNewPuzzle();

        num_success++;

        // check if it is time for the flipper puzzle
        if (num_success >= ControlPanelScript.Instance.GetCurrentRunConfiguration().FlipperEveryXPuzzles &&
            ControlPanelScript.Instance.GetCurrentRunConfiguration().ShouldRunFlipper)
        {
            num_success = 0;
            StartFlipper();
        }
    }

    // small delay
    IEnumerator Delay(float delay)
    {
        Time.timeScale = 0f;
        float pauseEndTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        Time.timeScale = 1;
    }

    // Unity related as Unity cannot help itself
    // loading a scene and unloading a scene
    // during running game logic
    // https://docs.unity3d.com/ScriptReference/SceneManagement.SceneManager.LoadScene.html
    void StartFlipper()
    {
        if (flipper_active)
        {
            return;
        }

        GetComponent<StreamScene>().LoadScene();
        gridManager.PlayTransitionToFlippersAnimation();

        flipper_active = true;
    }

    // start fade-in animation back to grid (see animation in unity editor)
    void StopFlipper()
    {
        gridManager.PlayTransitionToGridAnimation();
    }

    // called when ani is faded-in to grid again
    // remove flipper scene
    void UnloadFlipper(object sender, EventArgs args)
    {
        GetComponent<StreamScene>().UnloadScene();
        Ball.ResetCount();
    }

    // create a new puzzle
    public void CreateNewPuzzle()
    {
        InputAdapter.Instance.HackCleanInputs();
        currentPuzzle = randomizer.CreateNewPuzzle();
    }
}
