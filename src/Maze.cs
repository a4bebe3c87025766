/*
 * Carves a maze over a kDimension by kDimension grid of Cell objects with a depth-first search
 * that backtracks through a stack. The constructor calls Initialize, and Generate then walks from
 * cell (0,0). Initialize must run again before a second Generate, because by then the visited
 * count already equals the total and the loop exits at once.
 */
using System;
using System.Collections;
using UnityEngine;


public class Maze
{

    /// <summary>
    /// Public and static, so a change affects every maze initialized afterwards; 13 gives 169
    /// cells.
    /// </summary>
    public static int kDimension = 13;
    
    
    private Cell[,] _cells;
    
    
    private Stack _pathStack;
    private int _totalCellsVisited;
    private int _totalCells;
    private Cell _activeCell;
	
    public Maze()
    {
        _pathStack = new Stack();
        _totalCellsVisited = 1;
        _totalCells = kDimension * kDimension;

        Initialize();
    }

    /// <summary>
    /// Checks only the orthogonal neighbours inside the grid: y==0||x==0 drops diagonals and x!=y
    /// drops the cell itself. A neighbour counts as unvisited while HasAllWalls is true. Example:
    /// for cell (0,0), only (1,0) and (0,1) qualify.
    /// </summary>
    private ArrayList GetUnvisitedNeighbors(Cell aCell)
    {
        ArrayList returnArray = new ArrayList();

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                if ((aCell.Row + x < kDimension) && (aCell.Column + y < kDimension) && (aCell.Row + x >= 0) && (aCell.Column + y >= 0))
                {
                    if (y == 0 || x == 0)
                    {
                        if (x != y && _cells[aCell.Row + x, aCell.Column + y].HasAllWalls())
                        {
                            returnArray.Add(_cells[aCell.Row + x, aCell.Column + y]);
                        }
                    }
                }
            }
        }

        return returnArray;
    }

    /// <summary>
    /// Initializes the maze
    /// </summary>
    public void Initialize()
    {
        _cells = new Cell[kDimension, kDimension];
        _totalCells = kDimension * kDimension;
		
        for (int x = 0; x < kDimension; x++)
        {
            for (int y = 0; y < kDimension; y++)
            {
                _cells[x,y] = new Cell();
                _cells[x, y].Row = x;
                _cells[x, y].Column = y;
            }
        }

        _activeCell = _cells[0, 0];
        _totalCellsVisited = 1;
        _pathStack.Clear();
    }

    /// <summary>
    /// Generates the maze
    /// </summary>
    public void Generate()
    {
        // Each step opens a wall to a random unvisited neighbour and pushes the current cell, or
        // pops back when there is none. The loop ends once every cell is counted, with (0,0)
        // counted from the start.
        while (_totalCellsVisited < _totalCells)
        {
            ArrayList unvisitedNeighbors = GetUnvisitedNeighbors(_activeCell);

            if (unvisitedNeighbors.Count > 0)
            {
                
                int aCellInt = UnityEngine.Random.Range(0, unvisitedNeighbors.Count);
                Cell aCell = (Cell)(unvisitedNeighbors[aCellInt]);

                _activeCell.KnockDownWall(aCell);

                _pathStack.Push(_activeCell);
				
                _activeCell = aCell;
                _totalCellsVisited++;
            }
            else
            {
                _activeCell = (Cell)(_pathStack.Pop());
            }
        }
    }

    public void Draw()
    {
        string renser = string.Empty;

        for (int x = 0; x < kDimension; x++)
        {
            for (int y = 0; y < kDimension; y++)
            {
                renser += "0";
            }

            renser += "\n";
        }
		
        Debug.LogWarning(renser);
    }
}
