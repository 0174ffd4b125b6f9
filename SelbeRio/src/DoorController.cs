/*
 * Opens a door by switching the door visuals and removing its blocking collider.
 */
using UnityEngine;

public class DoorController : Activable
{
    public Transform[] Doors;
    public Transform Coll;
    public override void OpenDoorAction()
    {
        // Only the first door stays active; all the others are hidden.
        for (int i = 0; i < Doors.Length; ++i)
            Doors[i].gameObject.SetActive(i != 0 ? false : true);

        Coll.gameObject.SetActive(false);
    }

}
