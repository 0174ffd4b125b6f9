/*
 * Animates paired elevator doors and keeps both elevators' floor indicators in step.
 */
using UnityEngine;
using DG.Tweening;
using SelbeRio.Visual;

public class Elevator : MonoBehaviour
{
    public int floorIndex;
    public float[] opnIndex = new float[0], clsIndex = new float[0];
    public Transform[] Doors;
    [ReadOnly] public bool unlocked;
    public bool isFirst;
    public Elevator AtachedElevator;

    public ObjectSequence ElevatorNumber;

    void Start()
    {
        // The indicator is taken from a child, replacing any inspector value. clsIndex must have
        // at least Doors.Length entries.
        ElevatorNumber = GetComponentInChildren<ObjectSequence>();
        for (int i = 0; i < Doors.Length; i++)
            Doors[i].transform.DOLocalMoveX(clsIndex[i], 0);
    }

    void LateUpdate()
    {
        // The first elevator shows its own floor, and the paired one mirrors the first's current
        // indicator index.
        if (AtachedElevator != null) ElevatorNumber.setCurrentChildIndex(isFirst ? floorIndex : AtachedElevator.ElevatorNumber.CurrentChildIndex);
    }

    public void DoAction()
    {
        // Clearing isFirst makes this elevator mirror its partner's indicator from the next
        // LateUpdate.
        isFirst = false;
        ElevatorNumber.setCurrentChildIndex(floorIndex);
        AtachedElevator.ElevatorNumber.setCurrentChildIndex(floorIndex);
        unlocked = true;
        AtachedElevator.unlocked = true;

        // Doors slide open over 0.5 s, then close over 0.5 s after a 1 s delay.
        for (int i = 0; i < Doors.Length; i++)
            Doors[i].DOLocalMoveX(opnIndex[i], 0.5f);
        for (int i = 0; i < Doors.Length; i++)
            Doors[i].DOLocalMoveX(clsIndex[i], 0.5f).SetDelay(1f);

    }
}
