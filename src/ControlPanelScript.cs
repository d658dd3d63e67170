using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public delegate void ControlPanelVisibilityDelegate();

public class LevelComparer : IComparer
{

    // Orders level definitions by their level number.
    public int Compare(System.Object x, System.Object y)
    {
        var levelX = (LevelDefinition)x;
        var levelY = (LevelDefinition)y;

        if (levelX.levelNumber > levelY.levelNumber)
        {
            return 1;
        }
        if (levelX.levelNumber < levelY.levelNumber)
        {
            return -1;
        }
        return 0;
    }
}

public class ControlPanelScript : MonoBehaviour {

    private LevelDefinition[] LevelDefinitions;

    public Dropdown ScreenConfigSelector;   /* GUI Dropdown Element */
    public Dropdown LevelSelector;  /* GUI Dropdown Element */

    public Slider EveryPuzzleSlider;    /* GUI Slider Element */
    public Text EveryPuzzleLabel;   /* GUI Text Element */

    public Slider PuzzleTimeSlider;     /* GUI Slider Element */
    public Text PuzzleTimeLabel;        /* GUI Text Element */

    public GameObject SelectorLabel;

    public GameManager GameMgr;
    private bool CreditsVisible = false;
    public GameObject CredPanel;
    public Canvas ControlPanelCanvas;

    public Button StartButton;
    public Button ExitButton;

    public TickScript HintsEnabledScript;
    public bool IsHintEnabled = true;
    public TickScript FlipperEnabledScript;

    private RunConfiguration CurrentRunConfig = new RunConfiguration();

    public static ControlPanelScript Instance = null;

    public event ControlPanelVisibilityDelegate OnControlPanelHidden;

    void Awake()
    {
        ControlPanelScript.Instance = this;
    }

    public void TriggerCredits()
    {
        CreditsVisible = !CreditsVisible;
        CredPanel.SetActive(CreditsVisible);
    }

    public void StartPressed()
    {
        // Settings: Testmode(selected state of the level-dropdown)
        GameMgr.CreateNewPuzzle();

        // Settings: Countdown-Timing
        GameMgr.gridManager.OnStartGame();

        StartButton.interactable = false;

        if (AppSettings.Instance.ScreenConfig == EScreenConfig.DoubleappHorizontal)
        {
            ControlPanelCanvas.enabled = false;

            if (OnControlPanelHidden != null)
            {
                OnControlPanelHidden();
            }
        }
    }

    public void ResetPressed()
    {
        BallManager.Instance.Reset();
    }

    //-------

    public RunConfiguration GetCurrentRunConfiguration()
    {
        return CurrentRunConfig;
    }

    // callback when flipper is enabled/disabled in GUI
    void SetFlipperEnabled(bool enabled)
    {
        CurrentRunConfig.ShouldRunFlipper = enabled;
    }

    // callback when hint is enabled/disabled in GUI
    void SetHintsEnabled(bool enabled)
    {
        IsHintEnabled = enabled;
        Debug.Log(IsHintEnabled);
    }

    public void OnScreenConfigChanged() /* Handler for the screen configuration dropdown element */
    {
        AppSettings.Instance.ScreenConfig = (EScreenConfig)ScreenConfigSelector.value;
    }

    public void OnLevelSelectorChanged(int changed) /* Handler for the level-dropdown element (== changed) */
    {
        String currentName = SelectorLabel.GetComponent<Text>().text;
        foreach (LevelDefinition def in LevelDefinitions)
        {
            if (currentName.Equals(def.levelName))
            {
                CurrentRunConfig.LevelDef = def;
                break;
            }
        }
    }

    public void ExitPressed()
    {
        Application.Quit();
    }

	// Use this for initialization
	void Start () {

        // Necessary Settings for Cred
        CredPanel.SetActive(false);

        // Prepare early the callbacks with out context in an easy-scalable way
        FlipperEnabledScript.OnEnableChanged = SetFlipperEnabled;
        HintsEnabledScript.OnEnableChanged = SetHintsEnabled;

        // Load the Level Objects from resources for creating the UI Element
        Resources.LoadAll("", typeof(LevelDefinition));  // Load all level definitions, otherwise they cannot be found!

        LevelDefinitions = (LevelDefinition[])Resources.FindObjectsOfTypeAll(typeof(LevelDefinition));
        List<Dropdown.OptionData> dropdownOptions = new List<Dropdown.OptionData>();

        // Sort level definitions by level number
        IComparer levelComparer = new LevelComparer();
        Array.Sort(LevelDefinitions, levelComparer);
        // Report and set levelName as dropdown options
        foreach (LevelDefinition def in LevelDefinitions)
        {
            Debug.Log(def.levelName);

            Dropdown.OptionData option = new Dropdown.OptionData(def.levelName);
            dropdownOptions.Add(option);
        }

        LevelSelector.AddOptions(dropdownOptions);

        if (LevelDefinitions.Length > 0)
        {
            CurrentRunConfig.LevelDef = LevelDefinitions[0];
        }

        CurrentRunConfig.ShouldRunFlipper = FlipperEnabledScript.Enabled;
	}
	
	// Update is called once per frame
	void Update () {
        // Force Quit when hitting Esc
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }

        EveryPuzzleLabel.text = EveryPuzzleSlider.value.ToString();
        CurrentRunConfig.FlipperEveryXPuzzles = (int) EveryPuzzleSlider.value;
        PuzzleTimeLabel.text = PuzzleTimeSlider.value.ToString();
        CurrentRunConfig.FlipperTime = (int) PuzzleTimeSlider.value;
    }
}
