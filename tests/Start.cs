using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Start
{
  // Clears the static state that a new process starts without, then starts the game.
  public static Game New(bool keepPrefs = false)
  {
    if (!keepPrefs)
      File.Delete(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
    Engine.Quit = false;
    Input.Keys.Clear();
    Input.Buttons.Clear();
    Time.timeScale = 1;
    AppSettings.Instance = null;
    Ball.ResetCount();
    Ball.paused = false;
    return new Game();
  }

  // A game with the pinball scene streamed in, as GameManager streams it.
  public static Game Pinball()
  {
    var game = New();
    game.Manager.GetComponent<StreamScene>().LoadScene();
    game.Run(0.1f);
    return game;
  }

  // Holds the solution's buttons, lets go, and waits out the pause.
  public static void Solve(Game game)
  {
    game.Do(Press(Cells(game, true)));
    game.Do("press");
    game.Do("wait 4");
  }

  static readonly string[] Keys = { "Z", "X", "C", "A", "S", "D", "Q", "W", "E" };

  // The actions (cell indexes, bottom row first) of the current puzzle's solution, or of its other cells.
  public static int[] Cells(Game game, bool solution) => Enumerable.Range(0, 9)
    .Where(i => game.Manager.currentPuzzle.cells[i % 3, i / 3].isSolution == solution).ToArray();

  public static string Press(params int[] actions) => "press " + string.Join(" ", actions.Select(i => Keys[i]));

  public static Color Mark(Game game, int action) => game.Frames[(2 - action / 3) * 3 + action % 3].color;

  public static Sprite Shown(Game game, int action) => game.Images[(2 - action / 3) * 3 + action % 3].sprite;

  public static bool Shows(Game game, PuzzleRandomizer.SPuzzle puzzle) =>
    Enumerable.Range(0, 9).All(i => Shown(game, i) == puzzle.cells[i % 3, i / 3].symbol.image);
}
