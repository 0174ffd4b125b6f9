/*
 * Holds the fleet battle's cells as serializable rows, finds a cell's row and column, and lists
 * the neighbours that lie inside the grid.
 */
using System;
using System.Linq;

/// <summary>
/// The fleet battle's cells by rows: this[row][column].
/// </summary>
[Serializable]
public class FleetBattleGrid
{
    public Row[] rows;

    public int Length => rows.Length;

    public Row this[int row] => rows[row];

    public GridPoint getPositionOfDirectChild(FleetBattleCell cell)
    {
        // Scans the rows in order and returns the first match.
        for (int x = 0; x < rows.Length; x++)
        {
            int y = Array.IndexOf(rows[x].elements, cell);
            if (y >= 0) return new GridPoint(x, y);
        }
        // Reached only when the cell is in none of the rows.
        throw new ArgumentException(cell.name + " is not in the grid");
    }

    /// <summary>
    /// The orthogonal neighbours of point that lie inside the grid.
    /// </summary>
    public GridPoint[] getNeighbors(GridPoint point)
    {
        var around = new[] { new GridPoint(point.x - 1, point.y), new GridPoint(point.x + 1, point.y), new GridPoint(point.x, point.y - 1), new GridPoint(point.x, point.y + 1) };
        // The column bound is checked per row, so ragged rows work; at (0,0) in a 3x3 grid, only
        // (1,0) and (0,1) remain.
        return around.Where(p => p.x >= 0 && p.x < rows.Length && p.y >= 0 && p.y < rows[p.x].elements.Length).ToArray();
    }

    [Serializable]
    public class Row
    {
        public FleetBattleCell[] elements;

        public FleetBattleCell this[int column] => elements[column];
    }
}
