using EduUtils.Events;

/// <summary>
/// MouseEvent with the object's FleetBattleCell as the target.
/// </summary>
public class FleetBattleCellMouseEvent : MouseEventSystem<FleetBattleCell>
{
    protected override FleetBattleCell Target => GetComponent<FleetBattleCell>();
}
