using UnityEngine;

/// <summary>
/// How long a move takes at a fixed speed.
/// </summary>
public class TimeCalculator
{
    private readonly float unitsPerSecond;

    public TimeCalculator(float unitsPerSecond)
    {
        this.unitsPerSecond = unitsPerSecond;
    }

    public float calcTime(Vector3 from, Vector3 to)
    {
        return Vector3.Distance(from, to) / unitsPerSecond;
    }
}
