/*
 * Base for components whose single action is triggered through OpenDoorAction.
 */
using UnityEngine;

public abstract class Activable : MonoBehaviour
{
    public abstract void OpenDoorAction();

}
