using SelbeRio.Visual;
using UnityEngine;

/// <summary>
/// The player's ship: moves sideways with the "Horizontal" axis while canMove. A hit Meteorit is used up by its
/// sequence index: 0-2 cost life, 3 refills fuel, 4 refills life. Dead when life or fuel runs out, arrived after
/// travelTime seconds of flight.
/// </summary>
public class Ship : MonoBehaviour
{
    public ShipHUDManager hud;
    public float speed = 5f;
    public float travelTime = 60f;
    public float damage = 25f;
    public float refill = 30f;
    public bool canMove;
    public bool Dead;
    public bool arrived;

    private float flown;

    private void Update()
    {
        if (!canMove || Dead || arrived) return;
        transform.position += Vector3.right * (Input.GetAxis("Horizontal") * speed * Time.deltaTime);
        flown += Time.deltaTime;
        arrived = flown >= travelTime;
        Dead = hud.GetFuelBarPrecentage() <= 0f || hud.GetLifeBarPrecentage() <= 0f;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Meteorit meteorit = other.GetComponent<Meteorit>();
        if (meteorit == null || Dead || arrived) return;
        int kind = meteorit.GetComponent<ObjectSequence>().CurrentChildIndex;
        if (kind < 3) hud.lifeBar.precentage -= damage;
        else if (kind == 3) hud.fuelBar.precentage += refill;
        else hud.lifeBar.precentage += refill;
        Destroy(meteorit.gameObject);
    }
}
