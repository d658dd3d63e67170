/*
 * Drives the whole game through the Start helpers and checks the control panel and the puzzle
 * grid. Each test builds a fresh game with Start.New, which clears saved preferences and static
 * state, then sends text commands through game.Do and reads the panel, grid and manager back.
 * Actions 0 to 8 are puzzle cells counted from the bottom row, pressed with the keys Z X C, A S D,
 * Q W E. Tests may not run in parallel, because they share static input, time and ball state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1-13: the control panel and the puzzle, through the start's own scene.
public class PanelAndPuzzleTests
{
  [Fact]
  public void StartListsTheLevelsInOrderAndActivatesTheSecondDisplay()
  {
    // A new game lists five levels and starts on the first, with the credits hidden.
    var game = Start.New();
    Assert.Equal(new[] { "Level 1", "Level 2", "Level 3", "Level 4", "Level 5" },
      game.Panel.LevelSelector.options.Select(o => o.text));
    Assert.Equal(1, game.Panel.GetCurrentRunConfiguration().LevelDef.levelNumber);
    Assert.False(game.Panel.CredPanel.activeSelf);
    Assert.True(Display.displays[1].active);
  }

  [Fact]
  public void ScreenChoiceMovesCameraAndGridAndIsKeptForTheNextStart()
  {
    // Choosing screen 1 retargets both the camera and the grid canvas.
    var game = Start.New();
    game.Do("screen 1");
    Assert.Equal(1, game.Camera.targetDisplay);
    Assert.Equal(1, game.Grid.GetComponent<Canvas>().targetDisplay);
    // Passing keepPrefs leaves PlayerPrefs.txt on disk, so the second start should read the saved
    // screen choice back.
    game = Start.New(keepPrefs: true);
    Assert.Equal(1, game.Camera.targetDisplay);
    Assert.Equal(1, game.Grid.GetComponent<Canvas>().targetDisplay);
  }

  [Fact]
  public void LevelChoiceTakesTheLevelNamedInTheLabel()
  {
    var game = Start.New();
    // The number after "level" is the dropdown index counted from zero, so 2 selects the third
    // label, "Level 3".
    game.Do("level 2");
    Assert.Equal("Level 3", game.Panel.GetCurrentRunConfiguration().LevelDef.levelName);
  }

  [Fact]
  public void SlidersSetTheFlipperCountAndTime()
  {
    var game = Start.New();
    game.Do("every 2");
    game.Do("time 7");
    var config = game.Panel.GetCurrentRunConfiguration();
    Assert.Equal((2, 7), (config.FlipperEveryXPuzzles, config.FlipperTime));
    Assert.Equal(("2", "7"), (game.Panel.EveryPuzzleLabel.text, game.Panel.PuzzleTimeLabel.text));
  }

  [Fact]
  public void WithHintsOffRightAndWrongPicksShowTheUnknownColour()
  {
    var game = Start.New();
    game.Do("level 1");
    game.Do("start");
    // Takes the first solution cell and the first other cell of the current puzzle.
    int right = Start.Cells(game, true)[0], wrong = Start.Cells(game, false)[0];
    // Hints are on by default, so a wrong pick shows WrongColor.
    game.Do(Start.Press(wrong));
    Assert.Equal(game.Grid.WrongColor, Start.Mark(game, wrong));
    // With hints off, both the right and the wrong cell show UnknownSelectionColor, so the colour
    // reveals nothing.
    game.Do("hints");
    game.Do(Start.Press(right, wrong));
    Assert.Equal(game.Grid.UnknownSelectionColor, Start.Mark(game, right));
    Assert.Equal(game.Grid.UnknownSelectionColor, Start.Mark(game, wrong));
  }

  [Fact]
  public void FlipperTickBoxTurnsThePhaseOff()
  {
    var game = Start.New();
    game.Do("flipper");
    Assert.False(game.Panel.GetCurrentRunConfiguration().ShouldRunFlipper);
  }

  [Fact]
  public void CreditsButtonShowsAndHidesTheCredits()
  {
    var game = Start.New();
    game.Do("credits");
    Assert.True(game.Panel.CredPanel.activeSelf);
    game.Do("credits");
    Assert.False(game.Panel.CredPanel.activeSelf);
  }

  [Fact]
  public void StartShowsThePuzzleAndDisablesItself()
  {
    var game = Start.New();
    game.Do("start");
    var puzzle = game.Manager.currentPuzzle;
    Assert.True(Start.Shows(game, puzzle));
    Assert.False(game.Panel.StartButton.interactable);
    Assert.True(game.Panel.ControlPanelCanvas.enabled);
    // The start button is no longer interactable, so a second start keeps the same puzzle.
    game.Do("start");
    Assert.Same(puzzle, game.Manager.currentPuzzle);
  }

  [Fact]
  public void StartOnTwoScreensHidesThePanelUntilOptions()
  {
    var game = Start.New();
    // With the grid on the second screen, starting hides the panel and shows the options overlay;
    // pressing options swaps them back and enables start again.
    game.Do("screen 1");
    game.Do("start");
    Assert.False(game.Panel.ControlPanelCanvas.enabled);
    Assert.True(game.Overlay.OptionsOverlayCanvas.enabled);
    game.Do("options");
    Assert.True(game.Panel.ControlPanelCanvas.enabled);
    Assert.False(game.Overlay.OptionsOverlayCanvas.enabled);
    Assert.True(game.Panel.StartButton.interactable);
  }

  [Fact]
  public void ExitButtonAndEscapeQuit()
  {
    // Start.New resets Engine.Quit, so the second check only passes if Escape sets it again.
    Start.New().Do("exit");
    Assert.True(Engine.Quit);
    Start.New().Do("press Escape");
    Assert.True(Engine.Quit);
  }

  [Theory]
  [InlineData(0)]
  [InlineData(1)]
  [InlineData(2)]
  [InlineData(3)]
  [InlineData(4)]
  public void PuzzlesFollowTheLevelsRules(int level)
  {
    // Checks 50 random puzzles against each level's rules; each cell's first index is the column
    // and the second is the row.
    var game = Start.New();
    game.Do("level " + level);
    var rules = game.Panel.GetCurrentRunConfiguration().LevelDef;
    for (int n = 0; n < 50; n++)
    {
      var cells = game.Manager.randomizer.CreateNewPuzzle().cells;
      var solutions = cells.Cast<PuzzleRandomizer.SPuzzleCell>().Where(c => c.isSolution).Select(c => c.symbol).ToList();
      var others = cells.Cast<PuzzleRandomizer.SPuzzleCell>().Where(c => !c.isSolution).Select(c => c.symbol)
        .Where(s => s.category != Category.EMPTY).ToList();
      // All solution symbols share the first solution's category.
      var category = solutions[0].category;
      Assert.All(solutions, s => Assert.Equal(category, s.category));
      // A Columns level puts exactly one solution in columns 0 and 2 and none in column 1, so it
      // always has two solutions; other levels use solutionCount.
      if (rules.fieldNum == Fields.Columns)
        for (int column = 0; column < 3; column++)
          Assert.Equal(column == 1 ? 0 : 1, Enumerable.Range(0, 3).Count(row => cells[column, row].isSolution));
      else
        Assert.Equal(rules.solutionCount, solutions.Count);
      // SameSolution repeats one symbol, so exactly one symbol is distinct; otherwise no symbol
      // may repeat.
      Assert.Equal(rules.solutionType == Solution.SameSolution ? 1 : solutions.Count, solutions.Distinct().Count());
      switch (rules.compliment)
      {
        // The non-solution cells are counted only when their category is not EMPTY.
        case Compliment.Empty:
          Assert.Empty(others);
          break;
        // Exactly three extra symbols, all in the solution's category, none equal to a solution
        // symbol.
        case Compliment.SameCategory:
          Assert.All(others, s => Assert.Equal(category, s.category));
          Assert.Equal(3, others.Count);
          Assert.Empty(others.Intersect(solutions));
          break;
        // Exactly three extra symbols, each in a different category and none in the solution's.
        case Compliment.DifferentCategory:
          Assert.Equal(3, others.Select(s => s.category).Where(c => c != category).Distinct().Count());
          Assert.Equal(3, others.Count);
          break;
      }
    }
  }

  [Fact]
  public void GridShowsHidesChangesInPlaceOrQueuesAsItsAnimationsStand()
  {
    var game = Start.New();
    Sprite[] sprites = { new Sprite(), new Sprite(), new Sprite(), new Sprite() };
    // Builds a puzzle whose nine cells all show sprite i, so cell 4, the centre, identifies which
    // puzzle is on screen.
    PuzzleInfo Puzzle(int i) => new PuzzleInfo { images = new Sprite[3, 3] { { sprites[i], sprites[i], sprites[i] },
      { sprites[i], sprites[i], sprites[i] }, { sprites[i], sprites[i], sprites[i] } } };
    game.Grid.DisplayNewPuzzle(Puzzle(0));
    Assert.Same(sprites[0], Start.Shown(game, 4));
    // A second puzzle given at once replaces the first in place.
    game.Grid.DisplayNewPuzzle(Puzzle(1));
    Assert.Same(sprites[1], Start.Shown(game, 4));
    game.Run(0.5f);
    // Half a second later a new puzzle does not show at once; after Puzzle(3) and 0.3 s more, the
    // last puzzle given is the one shown.
    game.Grid.DisplayNewPuzzle(Puzzle(2));
    Assert.Same(sprites[1], Start.Shown(game, 4));
    game.Run(0.1f);
    game.Grid.DisplayNewPuzzle(Puzzle(3));
    game.Run(0.3f);
    Assert.Same(sprites[3], Start.Shown(game, 4));
  }

  [Fact]
  public void ButtonsGiveTheNineActionsAndSignalEachChange()
  {
    var game = Start.New();
    int signals = 0;
    InputAdapter.Instance.OnActionChanged.Add(() => signals++);
    // Keypad1 and Z both give action 0, and Keypad9 and E both give action 8.
    game.Do("press Keypad1 S");
    Assert.EndsWith("held: 0 4", game.Screen());
    game.Do("press Q Keypad9");
    Assert.EndsWith("held: 6 8", game.Screen());
    // A bare "press" lets go of every key.
    game.Do("press");
    game.Do("pad X E S");
    Assert.EndsWith("held: 1 4 8", game.Screen());
    // Four changes of the held set (two presses, the release and the pad input) give four signals.
    Assert.Equal(4, signals);
  }

  [Fact]
  public void HoldingExactlyTheSolutionIsASuccessThenAPauseAndANewPuzzle()
  {
    var game = Start.New();
    game.Do("start");
    // Waits a second after starting before pressing.
    game.Do("wait 1");
    var puzzle = game.Manager.currentPuzzle;
    var solution = Start.Cells(game, true);
    game.Do(Start.Press(solution));
    Assert.All(solution, i => Assert.Equal(game.Grid.CorrectColor, Start.Mark(game, i)));
    Assert.Equal(1, game.Manager.AudioSuccess.plays);
    // The manager already holds a new puzzle while the grid keeps showing the solved one for the
    // pause; it appears after about four seconds.
    Assert.NotSame(puzzle, game.Manager.currentPuzzle);
    game.Do("wait 2");
    Assert.True(Start.Shows(game, puzzle));
    game.Do("wait 2");
    Assert.True(Start.Shows(game, game.Manager.currentPuzzle));
  }

  [Fact]
  public void OnlyTheWholeSolutionWithoutOtherButtonsSucceeds()
  {
    var game = Start.New();
    // The second level has at least two solution cells, so a single cell is only part of the
    // answer.
    game.Do("level 1");
    game.Do("start");
    int[] solution = Start.Cells(game, true), others = Start.Cells(game, false);
    game.Do(Start.Press(solution[0]));
    Assert.Equal(game.Grid.CorrectColor, Start.Mark(game, solution[0]));
    Assert.Equal(game.Grid.NeutralColor, Start.Mark(game, solution[1]));
    // Holding both solution cells together with a wrong cell marks it WrongColor and plays no
    // success sound.
    game.Do(Start.Press(solution[0], solution[1], others[0]));
    Assert.Equal(game.Grid.CorrectColor, Start.Mark(game, solution[1]));
    Assert.Equal(game.Grid.WrongColor, Start.Mark(game, others[0]));
    Assert.Equal(0, game.Manager.AudioSuccess.plays);
  }
}
