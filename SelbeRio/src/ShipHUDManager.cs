/*
 * Holds the bars that Ship reads through the getters and changes directly on hits.
 */
using SelbeRio.Visual;
using UnityEngine;

/// <summary>
/// The ship's fuel and life bars (percentages); fuel drains by fuelPerSecond.
/// </summary>
public class ShipHUDManager : MonoBehaviour
{
    public ScalingBar fuelBar;
    public ScalingBar lifeBar;
    public float fuelPerSecond = 2f;

    private void Start()
    {
        init();
    }

    private void Update()
    {
        // The drain is scaled by frame time: at 2 per second, a full bar empties in 50 seconds,
        // and ScalingBar holds it at zero.
        fuelBar.precentage -= fuelPerSecond * Time.deltaTime;
    }

    public void init()
    {
        fuelBar.precentage = 100f;
        lifeBar.precentage = 100f;
    }

    public float GetFuelBarPrecentage()
    {
        return fuelBar.precentage;
    }

    public float GetLifeBarPrecentage()
    {
        return lifeBar.precentage;
    }
}
