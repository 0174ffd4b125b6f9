/*
 * Stores one inspector-set food value on its object and has no behavior of its own.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    public float CollectFoodValue;
}
