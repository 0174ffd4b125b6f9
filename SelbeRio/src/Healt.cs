/*
 * Stores one inspector-set health value on its object and has no behavior of its own.
 */
using UnityEngine;

public class Healt : MonoBehaviour
{
    public float CollectedHealthValue;
}
