/*
 * Homing projectile: after Init gives it a target, each frame it steers its Rigidbody2D toward
 * that target at flySpeed and turns to face it.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [ReadOnly] public float maxDamage;
    public Rigidbody2D rb;
    Transform enemyTarget;
    public float flySpeed;
    bool fly;
    public float destroyTime;

    public void Init(Transform target)
    {
        enemyTarget = target;
        fly = true;
    }

    void Update()
    {
        Destroy(gameObject, destroyTime);

        if (!fly)
            return;

        // Without a target, the velocity is no longer updated.
        if (enemyTarget == null)
            return;

        rb.velocity = (enemyTarget.transform.position - transform.position).normalized * flySpeed;
        rb.transform.LookAt2D(enemyTarget.transform);
    }
}
