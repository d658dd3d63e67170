/*
 * Builds each 3×3 symbol puzzle from the current level's rules and hands it to the grid display.
 * Start loads every SymbolDefinition and groups them by category into symbolMap, and it must run
 * before CreateNewPuzzle. CreateNewPuzzle picks the solution cells, one category and a symbol from
 * that category, and then fills every cell. Solution cells take symbols from the chosen category,
 * and the other cells follow the level's Compliment rule. Sprites go to GridImagesMgr through a
 * PuzzleInfo, and the returned SPuzzle marks which cells are solutions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class PuzzleRandomizer : MonoBehaviour
{
    public GridImagesMgr gridManager;
    public SymbolDefinition[] symbols;
    public Dictionary<Category, List<SymbolDefinition>> symbolMap;
    public SymbolDefinition empty;
    public SymbolDefinition smile;

    /// <summary>
    /// Grid position with value equality, so a newly built Coords matches a stored one with the
    /// same x and y. The XOR hash makes (1,2) and (2,1) collide, but Equals still tells them apart.
    /// </summary>
    private class Coords
    {
        public int x,y;
        public Coords(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            if (!(obj is Coords))
                return false;

            Coords c2 = (Coords)obj;
            return x == c2.x && y == c2.y;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode();
        }
    }

    /// <summary>
    /// Set of solution cells kept as a list. Lookups scan it linearly, and the grid holds only nine
    /// cells.
    /// </summary>
    private class Solutions
    {
        public List<Coords> solutions = new List<Coords>();

        public bool IsSolution(int x, int y)
        {
            return IsSolution(new Coords(x, y));
        }

        public bool IsSolution(Coords coords)
        {
            foreach (var solutionCoords in solutions)
                if (solutionCoords.Equals(coords))
                    return true;

            return false;
        }
    }

    /// <summary>
    /// Adds one solution cell that is not already taken, rerolling until a free cell comes up. Each
    /// call needs a free cell to leave the loop, so at most nine solutions can be requested.
    /// </summary>
    private void GenerateSolution(Solutions solution)
    {
        Coords candidate = new Coords(Random.Range(0, 3), Random.Range(0, 3));
        while (solution.IsSolution(candidate))
        {
            candidate.x = Random.Range(0, 3);
            candidate.y = Random.Range(0, 3);
        }

        solution.solutions.Add(candidate);
    }

    public class SPuzzleCell
    {
        public bool isSolution = false;
        public SymbolDefinition symbol = null;
    }

    public class SPuzzle
    {
        public SPuzzleCell[,] cells = new SPuzzleCell[3,3];
    }
    
    float selectionTimeLeft = 2f;
    float levelTimeLeft = 10f;

    public SPuzzle CreateNewPuzzle()
    {
        RunConfiguration currConfig = ControlPanelScript.Instance.GetCurrentRunConfiguration();
        LevelDefinition currentLevel = currConfig.LevelDef;

        Solutions solution = new Solutions();

        // The Columns layout ignores solutionCount and always makes exactly two solutions: one in
        // the left column (x 0) and one in the right column (x 2), each on a random row.
        if (currentLevel.fieldNum == Fields.Columns)
        {
            solution.solutions.Add(new Coords(0, Random.Range(0, 3)));

            solution.solutions.Add(new Coords(2, Random.Range(0, 3)));
        }
        else
        {
            for (int i = 0; i < currentLevel.solutionCount; ++i)
            {
                GenerateSolution(solution);
            }
        }

        PuzzleInfo currentPuzzle = new PuzzleInfo();
        currentPuzzle.images = new Sprite[3, 3];
        SPuzzle puzzle = new SPuzzle();

        var categories = Enum.GetValues(typeof(Category));

        // EMPTY is left out of both lists. leftToGenerate shrinks as categories are used up for
        // fillers.
        List<Category> availableCategories = new List<Category>();
        List<Category> leftToGenerate = new List<Category>();
        Debug.Log("Categories:");
        foreach (Category cat in categories)
        {
            if (cat.Equals(Category.EMPTY))
                continue;
            availableCategories.Add(cat);
            leftToGenerate.Add(cat);
            Debug.Log(cat);
        }
        Debug.Log("Categories end");

        Category chosenCategory = (Category)Random.Range(0, availableCategories.Count);
        Debug.Log("Chosen category " + chosenCategory);

        // index is the chosen symbol's slot in its category, and indexPool holds every other slot,
        // so later picks never reuse a symbol. With five symbols and index 2, the pool is 0, 1, 3,
        // 4.
        int index = Random.Range(0, symbolMap[chosenCategory].Count);
        SymbolDefinition chosenSymbol = symbolMap[chosenCategory][index];
        leftToGenerate.Remove(chosenCategory);
        Debug.Log("Chosen symbol " + chosenSymbol.objectName + " " + chosenSymbol.image);
        List<int> indexPool = new List<int>();
        for (int i = 0; i < symbolMap[chosenCategory].Count; ++i)
            indexPool.Add(i);
        indexPool.Remove(index);

        // i is the row and j is the column, so Coords.x means column and cells are indexed
        // [column, row].
        for (int i = 0; i < 3; ++i)
        {
            for (int j = 0; j < 3; ++j)
            {
                SPuzzleCell cell = new SPuzzleCell();
                if (solution.IsSolution(j, i))
                {
                    cell.isSolution = true;
                    // SameSolution puts one symbol on every solution cell. Otherwise each solution
                    // cell draws a distinct symbol from indexPool, never the first chosen one, so
                    // the category must hold more symbols than there are solution cells.
                    if (currentLevel.solutionType == Solution.SameSolution)
                    {
                        cell.symbol = chosenSymbol;
                    }
                    else
                    {
                        Debug.Log("before " + indexPool.Count);
                        int chosen = Random.Range(0, indexPool.Count);
                        Debug.Log("index " + chosen + "category " + chosenCategory);
                        index = indexPool[chosen];
                        indexPool.Remove(index);
                        Debug.Log("after " + indexPool.Count);
                        chosenSymbol = symbolMap[chosenCategory][index];
                        cell.symbol = chosenSymbol;
                        Debug.Log("Chosen symbol 2 " + chosenSymbol.objectName + " " + chosenSymbol.image);
                    }
                }
                else
                {
                    cell.isSolution = false;
                    // In the Columns layout every non-solution cell of the middle column is empty,
                    // and no solution lands there, so that column is always blank.
                    if (currentLevel.fieldNum.Equals(Fields.Columns) && j == 1)
                    {
                        cell.symbol = empty;
                    }
                    else
                    {
                        switch (currentLevel.compliment)
                        {
                            case Compliment.Empty:
                                cell.symbol = empty;
                                break;
                            case Compliment.DifferentCategory:
                                // Each filler takes a category not yet used and a random symbol
                                // from it, and once the categories run out the remaining fillers
                                // are empty. With three other categories and seven filler cells,
                                // three cells get symbols and four stay empty.
                                if (leftToGenerate.Count > 0)
                                {
                                    int ind = Random.Range(0, leftToGenerate.Count);
                                    Category chosen = leftToGenerate[ind];
                                    leftToGenerate.Remove(chosen);
                                    Debug.Log("other cat " + chosen);
                                    int otherInd = Random.Range(0, symbolMap[chosen].Count);
                                    SymbolDefinition otherSymbol = symbolMap[chosen][otherInd];
                                    Debug.Log("other symbol " + otherSymbol);
                                    cell.symbol = otherSymbol;
                                }
                                else
                                {
                                    cell.symbol = empty;
                                }

                                break;
                            case Compliment.SameCategory:
                                // Fillers draw from the same indexPool as distinct solution cells,
                                // so no symbol of the chosen category repeats. Once the pool is
                                // exhausted, the remaining fillers are empty.
                                if (indexPool.Count > 0)
                                {
                                    Debug.Log("before " + indexPool.Count);
                                    int chosen = Random.Range(0, indexPool.Count);
                                    Debug.Log("index " + chosen);
                                    int ind = indexPool[chosen];
                                    indexPool.Remove(ind);
                                    Debug.Log("after " + indexPool.Count);
                                    cell.symbol = symbolMap[chosenCategory][ind];
                                }
                                else
                                {
                                    cell.symbol = empty;
                                }

                                break;
                        }
                    }
                }

                // Sprites use the same [column, row] order that GridImagesMgr.SetImages reads, so
                // row 0 ends up in the bottom row of the display.
                currentPuzzle.images[j, i] = cell.symbol.image;
                puzzle.cells[j, i] = cell;
            }
        }

        // The sprites are displayed, while the returned cells carry the isSolution flags.
        gridManager.DisplayNewPuzzle(currentPuzzle);
        return puzzle;
    }
    
    void Start()
    {
        // LoadAll brings every SymbolDefinition under Resources into memory, so that
        // FindObjectsOfTypeAll, which sees only loaded objects, returns them.
        Resources.LoadAll(string.Empty, typeof(SymbolDefinition));
        symbols = (SymbolDefinition[]) Resources.FindObjectsOfTypeAll(typeof(SymbolDefinition));

        // Every non-EMPTY category gets a list, even an empty one, so key lookups in
        // CreateNewPuzzle succeed. Symbols whose category is EMPTY are never added.
        symbolMap = new Dictionary<Category, List<SymbolDefinition>>();
        var categories = Enum.GetValues(typeof(Category));

        foreach (Category category in categories)
        {
            if (category != Category.EMPTY)
            {
                symbolMap[category] = new List<SymbolDefinition>();
            }
        }

        foreach (SymbolDefinition symbol in symbols)
        {
            if (symbol.category != Category.EMPTY)
            {
                symbolMap[symbol.category].Add(symbol);
            }
        }

        foreach (Category category in categories)
        {
            if (category != Category.EMPTY)
            {
                Debug.Log(category + " " + symbolMap[category].Count + " " + (int) category);
            }
        }
    }
    
    void Update()
    {
    }
}
