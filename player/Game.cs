/*
 * The start, doing the Unity host's part: it builds the main scene's objects from the project's
 * classes and wires their fields as the scene would, registers the clips' animation events, runs
 * the frames, turns typed lines into the clicks and key presses that Unity would deliver, and
 * prints the screen.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
  const float FrameTime = 1 / 60f;
  // The grid's cells, top row first, as GridImagesMgr names its images and frames.
  static readonly string[] Cells = { "TL", "T", "TR", "L", "C", "R", "BL", "B", "BR" };

  public ControlPanelScript Panel;
  public GameManager Manager;
  public GridImagesMgr Grid;
  public OptionsOverlay Overlay;
  public Camera Camera;
  public DebugVisualizer Visualizer;
  public Image[] Images = new Image[9], Frames = new Image[9];
  public SpriteRenderer[] Lights = new SpriteRenderer[9];

  public Game()
  {
    SceneManager.Builders["Main"] = BuildMain;
    SceneManager.LoadScene("Main");
    Run(0.1f);
  }

  static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

  static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

  void BuildMain()
  {
    Add<AppSettings>("AppSettings");
    var input = Add<InputAdapter>("InputAdapter");
    Add<DisplayScript>("Display");
    Camera = Add<Camera>("Main Camera");
    Camera.gameObject.AddComponent<CameraDisplayChanger>();

    Grid = Add<GridImagesMgr>("Grid");
    Grid.gameObject.AddComponent<Canvas>();
    Grid.gameObject.AddComponent<CameraDisplayChanger>();
    var fade = Grid.gameObject.AddComponent<Animator>();
    fade.AddEvent("GoToFlippers", 0.5f, "FadeToFlippersHalfway");
    fade.AddEvent("GoToFlippers", 1, "FadeToFlippersFinished");
    fade.AddEvent("GoToGrid", 0.5f, "FadeToGridHalfway");
    fade.AddEvent("GoToGrid", 1, "FadeToGridFinished");
    Grid.NeutralColor = new Color(0.5f, 0.5f, 0.5f);
    Grid.CorrectColor = Color.green;
    Grid.WrongColor = Color.red;
    Grid.UnknownSelectionColor = new Color(1, 1, 0);
    Grid.TestSprite = new Sprite { name = "Test" };
    Grid.LaczankaMusic = Grid.gameObject.AddComponent<AudioSource>();
    Grid.PinballMusic = Grid.gameObject.AddComponent<AudioSource>();
    for (int i = 0; i < 9; i++)
    {
      Images[i] = Add<Image>(Cells[i] + "Image");
      Frames[i] = Add<Image>(Cells[i] + "Frame");
      Frames[i].color = Grid.NeutralColor;
      var animator = Frames[i].gameObject.AddComponent<Animator>();
      animator.AddEvent("Show", 0.25f, "NotifyShowAnimationFinished");
      animator.AddEvent("Hide", 0.25f, "NotifyHideAnimationFinished");
      Frames[i].gameObject.AddComponent<AnimLoopback>().UIMgr = Grid;
      Set(Grid, Cells[i] + "Image", Images[i]);
      Set(Grid, Cells[i] + "Frame", Frames[i]);
    }

    Manager = Add<GameManager>("GameManager");
    Manager.gameObject.AddComponent<StreamScene>().SceneName = "Pinball";
    Manager.AudioSuccess = Manager.gameObject.AddComponent<AudioSource>();
    Manager.gridManager = Grid;
    Manager.randomizer = Add<PuzzleRandomizer>("PuzzleRandomizer");
    Manager.randomizer.empty = Resources.LoadAll("", typeof(SymbolDefinition)).Cast<SymbolDefinition>()
      .First(s => s.category == Category.EMPTY);

    Panel = Add<ControlPanelScript>("ControlPanel");
    Panel.ControlPanelCanvas = Panel.gameObject.AddComponent<Canvas>();
    Panel.GameMgr = Manager;
    Panel.ScreenConfigSelector = Add<Dropdown>("ScreenDropdown");
    Panel.LevelSelector = Add<Dropdown>("LevelDropdown");
    Panel.SelectorLabel = Add<Text>("LevelLabel").gameObject;
    Panel.EveryPuzzleSlider = Add<Slider>("EverySlider");
    Panel.EveryPuzzleSlider.value = 3;
    Panel.EveryPuzzleLabel = Add<Text>("EveryLabel");
    Panel.PuzzleTimeSlider = Add<Slider>("TimeSlider");
    Panel.PuzzleTimeSlider.value = 15;
    Panel.PuzzleTimeLabel = Add<Text>("TimeLabel");
    Panel.CredPanel = new GameObject("Credits");
    Panel.StartButton = Add<Button>("StartButton");
    Panel.ExitButton = Add<Button>("ExitButton");
    Panel.HintsEnabledScript = Add<TickScript>("HintsTick");
    Panel.FlipperEnabledScript = Add<TickScript>("FlipperTick");

    Overlay = Add<OptionsOverlay>("OptionsOverlay");
    Overlay.ControlPanelCanvas = Panel.ControlPanelCanvas;
    Overlay.OptionsOverlayCanvas = Overlay.gameObject.AddComponent<Canvas>();
    Overlay.OptionsOverlayCanvas.enabled = false;
    Overlay.StartButton = Panel.StartButton;

    Visualizer = Add<DebugVisualizer>("DebugVisualizer");
    Visualizer.InputReader = input;
    for (int i = 0; i < 9; i++)
      Set(Visualizer, "Bt" + i, Lights[i] = Add<SpriteRenderer>("Bt" + i));
  }

  public void Run(float seconds)
  {
    for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.Quit; i++)
      Engine.Frame(FrameTime);
  }

  static void Click(Button button, Action handler)
  {
    if (button.interactable)
      handler();
  }

  // Does what the UI or the hardware would for one typed line, then runs the frames.
  public void Do(string line)
  {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var arg = words.Length > 1 ? words[1] : "0";
    try
    {
      switch (words.FirstOrDefault())
      {
        case "start": Click(Panel.StartButton, Panel.StartPressed); break;
        case "exit": Click(Panel.ExitButton, Panel.ExitPressed); break;
        case "reset": Panel.ResetPressed(); break;
        case "credits": Panel.TriggerCredits(); break;
        case "options": Overlay.OnOptionsClicked(); break;
        case "hints": Panel.HintsEnabledScript.OnClick(); break;
        case "flipper": Panel.FlipperEnabledScript.OnClick(); break;
        case "screen":
          Panel.ScreenConfigSelector.value = int.Parse(arg);
          Panel.OnScreenConfigChanged();
          break;
        case "level":
          Panel.LevelSelector.value = int.Parse(arg);
          Panel.SelectorLabel.GetComponent<Text>().text = Panel.LevelSelector.options[Panel.LevelSelector.value].text;
          Panel.OnLevelSelectorChanged(Panel.LevelSelector.value);
          break;
        case "every": Panel.EveryPuzzleSlider.value = float.Parse(arg); break;
        case "time": Panel.PuzzleTimeSlider.value = float.Parse(arg); break;
        case "press":
          var keys = words.Skip(1).Select(w => Enum.Parse<KeyCode>(w, true)).ToList();
          Input.Keys.Clear();
          Input.Keys.UnionWith(keys);
          break;
        case "pad":
          Input.Buttons.Clear();
          Input.Buttons.UnionWith(words.Skip(1));
          break;
        case "wait": Run(float.Parse(arg)); return;
        default: Console.WriteLine("unknown: " + line); return;
      }
    }
    catch (Exception e)
    {
      Debug.LogError(e);
    }
    Run(0.1f);
  }

  static string Shown(Behaviour behaviour) => behaviour.enabled ? "shown" : "hidden";

  public string Screen()
  {
    var marks = new[] { (Grid.CorrectColor, '+'), (Grid.WrongColor, 'x'), (Grid.UnknownSelectionColor, '?') };
    var screen = "";
    for (int i = 0; i < 9; i++)
      screen += $" {(Images[i].sprite?.name ?? "-") + marks.FirstOrDefault(m => m.Item1.Equals(Frames[i].color), (default, '.')).Item2,-8}"
        + (i % 3 == 2 ? "\n" : "");
    return screen
      + $"panel {Shown(Panel.ControlPanelCanvas)}, credits {(Panel.CredPanel.activeSelf ? "shown" : "hidden")}, "
      + $"options {Shown(Overlay.OptionsOverlayCanvas)}, start {(Panel.StartButton.interactable ? "enabled" : "disabled")}\n"
      + $"every {Panel.EveryPuzzleLabel.text}, time {Panel.PuzzleTimeLabel.text}, "
      + $"display camera {Camera.targetDisplay} grid {Grid.GetComponent<Canvas>().targetDisplay}\n"
      + "held:" + string.Concat(Enumerable.Range(0, 9).Where(i => Lights[i].color.Equals(Color.red)).Select(i => " " + i));
  }

  public static void Main()
  {
    var game = new Game();
    Console.WriteLine(game.Screen());
    string line;
    while (!Engine.Quit && (line = Console.ReadLine()) != null)
    {
      game.Do(line);
      if (!Engine.Quit)
        Console.WriteLine(game.Screen());
    }
  }
}
