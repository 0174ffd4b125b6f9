/// <summary>
/// A cell's place in a FleetBattleGrid: x is the row, y the column.
/// </summary>
public struct GridPoint
{
    public int x;
    public int y;

    public GridPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}
