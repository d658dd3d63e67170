public enum ESelection { None, Right, Wrong }

/// <summary>
/// Grid of selection states whose ToString joins all entries into one string.
/// </summary>
public class SSelectionInfo {
  public ESelection[,] grid;

  public override string ToString()
  {
    string ret = string.Empty;
    
    for(int i = 0; i < grid.GetLongLength(0); i++)
      for(int j = 0; j < grid.GetLongLength(1); j++)
        ret += grid[i,j];

    return ret;
  }
}
