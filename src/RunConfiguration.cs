/*
 * Per-run settings: the level, plus whether, how often and how long the flipper phase runs.
 */
using UnityEngine;

public class RunConfiguration
{
    public LevelDefinition LevelDef;
    public bool ShouldRunFlipper = true;

    //Run flipper every n-th puzzle
    public int FlipperEveryXPuzzles = 1;
    public int FlipperTime = 15;
}
