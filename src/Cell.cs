/// <summary>
/// One maze cell with its four walls (top, right, bottom, left).
/// </summary>
public class Cell
{
	public int Row;
	public int Column;
	public bool[] Walls = new bool[] { true, true, true, true };

	public bool HasAllWalls()
	{
		for (int i = 0; i < Walls.Length; i++)
		{
			if (!Walls[i])
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Removes the wall between this cell and an orthogonal neighbour, on both sides.
	/// </summary>
	public void KnockDownWall(Cell theCell)
	{
		int wall = FindAdjacentWall(theCell);
		Walls[wall] = false;
		theCell.Walls[(wall + 2) % 4] = false;
	}

	private int FindAdjacentWall(Cell theCell)
	{
		if (theCell.Row == Row)
		{
			return theCell.Column < Column ? 3 : 1;
		}
		return theCell.Row < Row ? 0 : 2;
	}
}
