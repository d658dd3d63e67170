/*
 * The start, doing the Unity host's part: it builds the main scene's objects from the project's
 * classes and wires their fields as the scene would, registers the clips' animation events, runs
 * the frames, turns typed lines into the clicks and key presses that Unity would deliver, and
 * prints the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
  /// <summary>
  /// One frame lasts a sixtieth of a second, and Run divides a span of seconds by this to get its
  /// frame count.
  /// </summary>
  const float FrameTime = 1 / 60f;
  // The grid's cells, top row first, as GridImagesMgr names its images and frames.
  static readonly string[] Cells = { "TL", "T", "TR", "L", "C", "R", "BL", "B", "BR" };

  public ControlPanelScript Panel;
  public GameManager Manager;
  public GridImagesMgr Grid;
  public OptionsOverlay Overlay;
  public Camera Camera;
  public DebugVisualizer Visualizer;
  /// <summary>
  /// Images and Frames follow Cells, so index 0 is the top-left cell; Lights[i] is the visualizer's
  /// renderer Bt i, which Screen lists as held while it is exactly red.
  /// </summary>
  public Image[] Images = new Image[9], Frames = new Image[9];
  public SpriteRenderer[] Lights = new SpriteRenderer[9];
  // The pinball scene, while it is loaded.
  public Flipper[] Flippers;
  /// <summary>
  /// Set only when the pinball scene is built; because a destroyed object compares equal to null,
  /// Screen drops the pinball line once these objects are destroyed.
  /// </summary>
  public Bumper Bumper;
  public Chwytak Gripper;
  public MarbleTrap Trap;
  public ClockworkAudio Clockwork;
  public MovingMech Mech;
  /// <summary>
  /// Indexed by a ball's CurrentColor, in the order of the Colors list that BuildPinball gives the
  /// ball prefab: red, blue, yellow, white.
  /// </summary>
  static readonly string[] ColorNames = { "red", "blue", "yellow", "white" };
  readonly Dictionary<string, GameObject> touchable = new Dictionary<string, GameObject>();

  public Game()
  {
    SceneManager.Builders["Main"] = BuildMain;
    SceneManager.Builders["Pinball"] = BuildPinball;
    // Single mode first destroys whatever is open, and every Awake is held back until BuildMain
    // has wired each field.
    SceneManager.LoadScene("Main");
    Run(0.1f);
  }

  static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

  /// <summary>
  /// Sets a public field whose name is built at run time; a name with no such field makes GetField
  /// return null and this throw, which stops the start during a build.
  /// </summary>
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
    // The fade's events go to Grid's own object about 0.5 and 1 second of scaled time after the
    // frame that takes the trigger, roughly 30 and 60 frames later.
    var fade = Grid.gameObject.AddComponent<Animator>();
    fade.AddEvent("GoToFlippers", 0.5f, "FadeToFlippersHalfway");
    fade.AddEvent("GoToFlippers", 1, "FadeToFlippersFinished");
    fade.AddEvent("GoToGrid", 0.5f, "FadeToGridHalfway");
    fade.AddEvent("GoToGrid", 1, "FadeToGridFinished");
    // Screen marks a frame by exact equality with these colours: correct '+', wrong 'x', unknown
    // '?'; neutral or any other colour prints '.'.
    Grid.NeutralColor = new Color(0.5f, 0.5f, 0.5f);
    Grid.CorrectColor = Color.green;
    Grid.WrongColor = Color.red;
    Grid.UnknownSelectionColor = new Color(1, 1, 0);
    Grid.TestSprite = new Sprite { name = "Test" };
    Grid.LaczankaMusic = Grid.gameObject.AddComponent<AudioSource>();
    Grid.PinballMusic = Grid.gameObject.AddComponent<AudioSource>();
    for (int i = 0; i < 9; i++)
    {
      // For the cell TL this makes TLImage and TLFrame, and below sets Grid's fields of those same
      // names.
      Images[i] = Add<Image>(Cells[i] + "Image");
      Frames[i] = Add<Image>(Cells[i] + "Frame");
      Frames[i].color = Grid.NeutralColor;
      var animator = Frames[i].gameObject.AddComponent<Animator>();
      // Show and Hide events come a quarter second after their trigger and go to the frame's own
      // object, where the AnimLoopback added next holds the Grid.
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
    // The empty symbol is the first SymbolDefinition asset under Resources with category EMPTY;
    // with none, First throws and the start fails.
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
    // The overlay shares the panel's canvas and start button, and its own canvas starts disabled,
    // so options shows hidden until a script enables it.
    Overlay.ControlPanelCanvas = Panel.ControlPanelCanvas;
    Overlay.OptionsOverlayCanvas = Overlay.gameObject.AddComponent<Canvas>();
    Overlay.OptionsOverlayCanvas.enabled = false;
    Overlay.StartButton = Panel.StartButton;

    Visualizer = Add<DebugVisualizer>("DebugVisualizer");
    Visualizer.InputReader = input;
    for (int i = 0; i < 9; i++)
      Set(Visualizer, "Bt" + i, Lights[i] = Add<SpriteRenderer>("Bt" + i));
  }

  static Transform Place(string name, float x, float y)
  {
    var transform = new GameObject(name).transform;
    transform.position = new Vector3(x, y, 0);
    return transform;
  }

  Flipper MakeFlipper(string name, params InputAction[] buttons)
  {
    var flipper = Add<Flipper>(name);
    flipper.HingeJoint = flipper.gameObject.AddComponent<HingeJoint>();
    flipper.buttons = buttons.ToList();
    flipper.AudioUp = flipper.gameObject.AddComponent<AudioSource>();
    flipper.AudioDown = flipper.gameObject.AddComponent<AudioSource>();
    return flipper;
  }

  void BuildPinball()
  {
    var manager = Add<BallManager>("BallManager");
    var prefab = new GameObject("Ball");
    var ball = prefab.AddComponent<Ball>();
    ball.Rigidbody = prefab.AddComponent<Rigidbody>();
    ball.Renderer = prefab.AddComponent<Renderer>();
    ball.AudioHit = prefab.AddComponent<AudioSource>();
    prefab.AddComponent<Collider>();
    ball.Colors = new List<Color> { Color.red, new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 1, 1) };
    // Taken out of the frames, the prefab never gets Awake, Start or Update and stays a template
    // for Instantiate.
    Engine.Objects.Remove(prefab);
    manager.BallPrefab = prefab;
    // Two balls, at x -1 and 1 and height 8, each with a start marker at that spot; the copies
    // stay in the frames as part of the pinball scene, so LoadScene wakes them when the build
    // ends.
    foreach (var x in new[] { -1f, 1f })
    {
      manager.startTransforms.Add(Place("BallStart", x, 8));
      GameObject.Instantiate(prefab, new Vector3(x, 8, 0), Quaternion.identity);
    }

    // InputAction numbers cells bottom row first, so _0, _3 and _6 are the left column and _2, _5
    // and _8 the right: each flipper answers its own side.
    Flippers = new[] { MakeFlipper("LeftFlipper", InputAction._0, InputAction._3, InputAction._6),
      MakeFlipper("RightFlipper", InputAction._2, InputAction._5, InputAction._8) };
    Flippers[1].pressedPosition = -45;

    Bumper = Add<Bumper>("Bumper");
    Bumper.Cylinder = Place("Cylinder", 0, 4);
    Bumper.BumperCylinder = Place("BumperCylinder", 0, 4);
    Bumper.targetBumperPos = Place("BumperHidden", 0, 3);
    Bumper.SpawnPoint = Place("SpawnPoint", 0, 6);
    Bumper.BallPrefab = prefab;
    Bumper.AudioSourceHit = Bumper.gameObject.AddComponent<AudioSource>();
    Bumper.AudioSourceSpawn = Bumper.gameObject.AddComponent<AudioSource>();

    var swapper = Add<BallSwaper>("Swapper");
    swapper.Direction = Place("SwapperExit", 3, 1);
    // A rotation of -90 degrees about x turns forward, (0, 0, 1), into (0, 1, 0), so the exit
    // points up the y axis.
    swapper.Direction.rotation = Quaternion.Euler(-90, 0, 0);
    var killer = Add<KillerTrigger>("Killer");
    Trap = Add<MarbleTrap>("Trap");
    Trap.boost = new GameObject("Boost");

    Gripper = Add<Chwytak>("Chwytak");
    Gripper.indicator = Place("Indicator", 4, 0);
    Gripper.waterLevel = Place("WaterLevel", 4, 0);
    Gripper.waterLevel.localScale = new Vector3(1, 0, 1);
    (Gripper.closedRotation, Gripper.openPosition, Gripper.openScale, Gripper.closedScale) = (-60, 1, 1, 1.2f);

    Clockwork = Add<ClockworkAudio>("Clockwork");
    Clockwork.Rigidbody = Clockwork.gameObject.AddComponent<Rigidbody>();
    Clockwork.Rigidbody.angularVelocity = new Vector3(0, 0, 4);
    Clockwork.AudioSource = Clockwork.gameObject.AddComponent<AudioSource>();
    Mech = Add<MovingMech>("MovingMech");
    Mech.TargetTransform = Place("MechTarget", 0, 2);

    touchable["bumper"] = Bumper.gameObject;
    touchable["swapper"] = swapper.gameObject;
    touchable["killer"] = killer.gameObject;
    touchable["trap"] = Trap.gameObject;
  }

  // Stands in for physics: the first ball's contact with the object named.
  void Touch(string message, string name)
  {
    // The first ball in BallManager's list does the touching; with no balls this throws, and Do
    // logs it.
    var collider = BallManager.Instance.Balls[0].GetComponent<Collider>();
    // A collision message gets a Collision holding the ball's collider and a trigger message the
    // collider itself, the argument types Unity passes to these methods.
    touchable[name].SendMessage(message, message == "OnCollisionEnter" ? new Collision { collider = collider } : (object)collider);
  }

  public void Run(float seconds)
  {
    // The bound is re-read each pass and a quit stops the loop at once; Run(0.1) gives 0.1 × 60 =
    // 6 frames, Run(2) gives 120, Run(0) none.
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
    // A missing argument reads as 0: screen alone selects option 0, and wait alone runs no frames.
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
          // The caption is copied from the chosen option before the handler runs; an index outside
          // the options throws and is logged.
          Panel.SelectorLabel.GetComponent<Text>().text = Panel.LevelSelector.options[Panel.LevelSelector.value].text;
          Panel.OnLevelSelectorChanged(Panel.LevelSelector.value);
          break;
        case "every": Panel.EveryPuzzleSlider.value = float.Parse(arg); break;
        case "time": Panel.PuzzleTimeSlider.value = float.Parse(arg); break;
        case "press":
          // The whole held set is replaced: press w keypad5 holds exactly W and Keypad5, and press
          // alone releases all. Parsing comes before Clear, so a bad name throws and leaves the
          // old keys held.
          var keys = words.Skip(1).Select(w => Enum.Parse<KeyCode>(w, true)).ToList();
          Input.Keys.Clear();
          Input.Keys.UnionWith(keys);
          break;
        case "pad":
          Input.Buttons.Clear();
          Input.Buttons.UnionWith(words.Skip(1));
          break;
        case "touch": Touch(arg == "bumper" ? "OnCollisionEnter" : "OnTriggerEnter", arg); break;
        case "leave": Touch("OnTriggerExit", arg); break;
        // Returns so the usual 0.1 seconds are not added: wait 2 runs exactly 120 frames.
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

  static string Shown(bool shown) => shown ? "shown" : "hidden";

  static string Up(Flipper flipper) => flipper.prevPressed ? "up" : "down";

  public string Screen()
  {
    // The first exact colour match wins, else '.': a Test sprite in a green frame prints Test+, an
    // empty neutral cell prints -., each left-aligned in eight columns, with a line break after
    // cells 2, 5 and 8.
    var marks = new[] { (Grid.CorrectColor, '+'), (Grid.WrongColor, 'x'), (Grid.UnknownSelectionColor, '?') };
    var screen = "";
    for (int i = 0; i < 9; i++)
      screen += $" {(Images[i].sprite?.name ?? "-") + marks.FirstOrDefault(m => m.Item1.Equals(Frames[i].color), (default, '.')).Item2,-8}"
        + (i % 3 == 2 ? "\n" : "");
    // The pinball part appears only while Bumper is set and not destroyed, and throws for a
    // CurrentColor outside 0 to 3; held lists each Bt index whose light is exactly red.
    return screen
      + $"panel {Shown(Panel.ControlPanelCanvas.enabled)}, credits {Shown(Panel.CredPanel.activeSelf)}, "
      + $"options {Shown(Overlay.OptionsOverlayCanvas.enabled)}, start {(Panel.StartButton.interactable ? "enabled" : "disabled")}\n"
      + $"every {Panel.EveryPuzzleLabel.text}, time {Panel.PuzzleTimeLabel.text}, "
      + $"display camera {Camera.targetDisplay} grid {Grid.GetComponent<Canvas>().targetDisplay}\n"
      + (Bumper == null ? "" : $"pinball: flippers left {Up(Flippers[0])} right {Up(Flippers[1])}, {Ball.Count} balls "
        + string.Join(" ", BallManager.Instance.Balls.Select(b => ColorNames[b.CurrentColor])) + $", bumper {Bumper.Angle}, "
        + $"gripper {(Gripper.open ? "open" : "closed")}, boost {(Trap.boost.activeSelf ? "on" : "off")}\n")
      + "held:" + string.Concat(Enumerable.Range(0, 9).Where(i => Lights[i].color.Equals(Color.red)).Select(i => " " + i));
  }

  public static void Main()
  {
    var game = new Game();
    Console.WriteLine(game.Screen());
    string line;
    // Reads commands until end of input or a quit; after a quit no further screen is printed.
    while (!Engine.Quit && (line = Console.ReadLine()) != null)
    {
      game.Do(line);
      if (!Engine.Quit)
        Console.WriteLine(game.Screen());
    }
  }
}
