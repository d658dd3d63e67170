/*
 * Asset type holding one level's rules: solution count and type, filler rule, field layout and
 * number.
 */
using UnityEngine;

public enum Solution { SameSolution, DifferentSolution }
public enum Compliment { Empty, SameCategory, DifferentCategory }
public enum Fields { Full, Columns }

[CreateAssetMenu(fileName = "Level", menuName = "Level", order = 1)]
public class LevelDefinition : ScriptableObject
{
  public string levelName;
  public int solutionCount;
  public Solution solutionType;
  public Compliment compliment;
  public Fields fieldNum;
  public int levelNumber;
}
