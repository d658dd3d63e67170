/*
 * Checks the flipper phase and the pinball scene that the puzzle streams in. Puzzle tests use
 * Start.New, set the phase sliders and solve puzzles with Start.Solve, which ends with a
 * four-second wait. The remaining tests use Start.Pinball, which streams the scene in directly and
 * runs it for 0.1 s, then drive balls, flippers, bumper, trap and gripper through touch and wait
 * commands. Ball.paused and Ball.Count are static, so Start.New resets them before each test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Jobs 14-18: the flipper phase and the pinball scene, through the start's own scenes.
public class PinballTests
{
  [Fact]
  public void FlipperPhaseStreamsThePinballSceneInAndOutAfterItsTime()
  {
    // With the phase after every success and five seconds long, the bumper appears after the first
    // solve and is gone about six seconds later.
    var game = Start.New();
    game.Do("every 1");
    game.Do("time 5");
    game.Do("start");
    game.Do("wait 1");
    Start.Solve(game);
    Assert.True(game.Bumper != null);
    Assert.False(Ball.paused);
    var puzzle = game.Manager.currentPuzzle;
    game.Do("wait 4");
    Assert.True(game.Bumper != null);
    game.Do("wait 2");
    // Ending the phase unloads the scene, pauses the balls and shows a fresh puzzle.
    Assert.True(game.Bumper == null);
    Assert.True(Ball.paused);
    Assert.NotSame(puzzle, game.Manager.currentPuzzle);
    Assert.True(Start.Shows(game, game.Manager.currentPuzzle));
  }

  [Fact]
  public void FlipperPhaseComesEveryNthSuccessOnlyWhenItIsOn()
  {
    var game = Start.New();
    // With every 2, only the second success starts the phase; with the tick box off, even every 1
    // never does.
    game.Do("every 2");
    game.Do("start");
    game.Do("wait 1");
    Start.Solve(game);
    Assert.True(game.Bumper == null);
    Start.Solve(game);
    Assert.True(game.Bumper != null);

    game = Start.New();
    game.Do("every 1");
    game.Do("flipper");
    game.Do("start");
    game.Do("wait 1");
    Start.Solve(game);
    Assert.True(game.Bumper == null);
  }

  [Fact]
  public void KAndLKeysFadeOnlyFromTheirStartingState()
  {
    var game = Start.New();
    // K and L keep their own fade state apart from Ball.paused: L at the start does nothing, K
    // then unpauses, a second K is ignored after paused is set again, L runs, and a further L is
    // ignored after paused is cleared.
    Ball.paused = true;
    game.Do("press L");
    game.Do("wait 1");
    Assert.True(Ball.paused);
    game.Do("press K");
    game.Do("wait 1");
    Assert.False(Ball.paused);
    Ball.paused = true;
    game.Do("press K");
    game.Do("wait 1");
    Assert.True(Ball.paused);
    game.Do("press L");
    game.Do("wait 1");
    Assert.True(Ball.paused);
    Ball.paused = false;
    // Releasing all keys first makes the next L a fresh press.
    game.Do("press");
    game.Do("press L");
    game.Do("wait 1");
    Assert.False(Ball.paused);
  }

  [Fact]
  public void FlipperRisesWhileItsButtonIsHeldUnlessPaused()
  {
    var game = Start.Pinball();
    var (left, right) = (game.Flippers[0], game.Flippers[1]);
    // A lifts only the left flipper and plays its up sound once; letting go returns it to rest
    // with one down sound.
    game.Do("press A");
    Assert.Equal(left.pressedPosition, left.HingeJoint.spring.targetPosition);
    Assert.Equal(right.restPosition, right.HingeJoint.spring.targetPosition);
    Assert.Equal(1, left.AudioUp.plays);
    game.Do("press");
    Assert.Equal(left.restPosition, left.HingeJoint.spring.targetPosition);
    Assert.Equal(1, left.AudioDown.plays);
    // While paused, E leaves the right flipper at rest.
    Ball.paused = true;
    game.Do("press E");
    Assert.Equal(right.restPosition, right.HingeJoint.spring.targetPosition);
  }

  [Fact]
  public void BallsChangeColourFreezeRespawnDieAndReset()
  {
    var game = Start.Pinball();
    var balls = BallManager.Instance.Balls;
    Assert.Equal(2, Ball.Count);
    for (int i = 0; i < 20; i++)
    {
      // Twenty draws in a row must each land on a colour index different from the one before.
      int last = balls[0].CurrentColor;
      balls[0].SetRandomColor();
      Assert.NotEqual(last, balls[0].CurrentColor);
    }
    balls[0].Colors = new List<Color> { Color.red };
    // With a single colour, two draws must still finish within 1000 ms.
    Assert.True(Task.Run(() => { balls[0].SetRandomColor(); balls[0].SetRandomColor(); }).Wait(1000));
    Ball.paused = true;
    // After 0.1 s paused, every ball is kinematic.
    game.Run(0.1f);
    Assert.All(balls, b => Assert.True(b.Rigidbody.isKinematic));
    Ball.paused = false;
    game.Do("touch killer");
    Assert.Single(balls);
    Assert.Equal(1, Ball.Count);
    // Reset brings back two balls at x -1 and 1.
    game.Do("reset");
    Assert.Equal(new[] { -1f, 1f }, BallManager.Instance.Balls.Select(b => b.transform.position.x));
    Assert.Equal(2, Ball.Count);
  }

  [Fact]
  public void SwapperRespawnsTheBallFromItsDirectionAfterItsPause()
  {
    var game = Start.Pinball();
    var ball = BallManager.Instance.Balls[0];
    // The ball stays where it was for the first half second, then reappears at x 3 moving upward
    // at 10.
    game.Do("touch swapper");
    game.Do("wait 0.5");
    Assert.Equal(-1, ball.transform.position.x);
    game.Do("wait 0.5");
    Assert.Equal(3, ball.transform.position.x);
    Assert.Equal(10, ball.Rigidbody.velocity.y, 3);
  }

  [Fact]
  public void BumperTurnsEachHitAndOnTheEighthSpawnsABallAndComesBack()
  {
    var game = Start.Pinball();
    // Eight hits bring the angle back to 0; a second later a third ball exists, and two seconds
    // after that the cylinder is back at height 4, so the ninth hit turns it to -45.
    for (int i = 0; i < 8; i++)
      game.Do("touch bumper");
    Assert.Equal(0, game.Bumper.Angle);
    game.Do("wait 1");
    Assert.Equal(3, Ball.Count);
    game.Do("wait 2");
    Assert.Equal(4, game.Bumper.BumperCylinder.position.y, 2);
    game.Do("touch bumper");
    Assert.Equal(-45, game.Bumper.Angle);
  }

  [Fact]
  public void BumperPitchRisesEachHitAndHitsAreIgnoredWhileItIsAway()
  {
    var game = Start.Pinball();
    // Each of eight hits should set the next pitch in this list before playing.
    var pitches = new[] { 1, 1.25f, 1.42f, 1.5f, 1.58f, 1.83f, 2, 2.25f }.Select(p =>
    {
      game.Do("touch bumper");
      return (p, game.Bumper.AudioSourceHit.pitch);
    }).ToList();
    Assert.All(pitches, p => Assert.Equal(p.Item1, p.Item2));
    // A hit right after the eighth is ignored: no turn and no ninth sound.
    game.Do("touch bumper");
    Assert.Equal(0, game.Bumper.Angle);
    Assert.Equal(8, game.Bumper.AudioSourceHit.plays);
  }

  [Fact]
  public void TrapBoostGripperClockworkAndMechanismRun()
  {
    var game = Start.Pinball();
    // Advances the mechanism by a third of pi before letting the scene run for a second.
    game.Mech.Tick(Mathf.PI / 3);
    game.Do("wait 1");
    Assert.False(game.Trap.boost.activeSelf);
    Assert.Equal(0.25f, game.Gripper.waterLevel.localScale.y);
    Assert.True(game.Gripper.open);
    Assert.Equal(0.8f, game.Clockwork.AudioSource.volume, 3);
    Assert.True(game.Clockwork.AudioSource.plays > 0);
    Assert.Equal(2, game.Mech.transform.position.y, 3);
  }

  [Fact]
  public void TrapBoostsWhileMoreThanHalfOfMaxBallsPlayAndFewerThanHalfAreTrapped()
  {
    var game = Start.Pinball();
    // Three more balls make five in play, which turns the boost on.
    for (int i = 0; i < 3; i++)
      GameObject.Instantiate(BallManager.Instance.BallPrefab, Vector3.zero, Quaternion.identity);
    game.Run(0.1f);
    Assert.True(game.Trap.boost.activeSelf);
    // Four balls in the trap turn it off; one leaving turns it back on.
    for (int i = 0; i < 4; i++)
      game.Do("touch trap");
    Assert.False(game.Trap.boost.activeSelf);
    game.Do("leave trap");
    Assert.True(game.Trap.boost.activeSelf);
  }

  [Fact]
  public void GripperWaterFollowsTheBallsAndOpensWhenFull()
  {
    var game = Start.Pinball();
    // Six more balls make eight, which fills the water past openScale within a second and opens
    // the gripper within four more.
    for (int i = 0; i < 6; i++)
      GameObject.Instantiate(BallManager.Instance.BallPrefab, Vector3.zero, Quaternion.identity);
    game.Do("wait 1");
    Assert.True(game.Gripper.waterLevel.localScale.y >= game.Gripper.openScale);
    game.Do("wait 4");
    Assert.Equal((game.Gripper.openPosition, game.Gripper.openScale), (game.Gripper.indicator.position.y, game.Gripper.waterLevel.localScale.y));
    Assert.True(game.Gripper.open);
    // A ninth ball closes the gripper again, with indicator and water back at their closed values.
    GameObject.Instantiate(BallManager.Instance.BallPrefab, Vector3.zero, Quaternion.identity);
    game.Do("wait 4");
    Assert.False(game.Gripper.open);
    Assert.Equal((game.Gripper.closedPosition, game.Gripper.closedScale), (game.Gripper.indicator.position.y, game.Gripper.waterLevel.localScale.y));
  }
}
