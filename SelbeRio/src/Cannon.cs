/*
 * Fires a bullet on a fixed interval. A timer counts down in Update; each time it runs out, it
 * resets and Shoot spawns a bullet at LaunchPoint. The bullet is then passed to Geom.launchObj
 * with the target and shootVelocity and given a BulletCleaner carrying MaxBulletLifeTime.
 */
using SelbeRio.Visual;
using UnityEngine;

public class Cannon : MonoBehaviour
{
    public Transform BulletPrefab;

    public Transform LaunchPoint;
    public Transform LaunchTarget;
    public float shootVelocity;

    public float MaxBulletLifeTime;
    
    /// <summary>
    /// Counts down to the next shot; its starting value also delays the first shot.
    /// </summary>
    public float shootDelay;
    protected float shootConstantDelay;

    /// <summary>
    /// Holds only the most recently fired bullet.
    /// </summary>
    private Transform Bullet;
    // Start is called before the first frame update
    void Start()
    {
        shootConstantDelay = shootDelay;
    }

    // Update is called once per frame
    void Update()
    {
        shootDelay -= Time.deltaTime;
        // At most one shot per frame, however large deltaTime is.
        if (shootDelay <= 0)
        {
            shootDelay = shootConstantDelay;
            Shoot();
        }
    }
    protected void Shoot()
    {
        Bullet = Instantiate(BulletPrefab);
        Bullet.position = LaunchPoint.position;
        Geom.launchObj(Bullet.gameObject, LaunchPoint.position,LaunchTarget.position,shootVelocity);
        Bullet.gameObject.GetOrAddComponent<BulletCleaner>();
        Bullet.GetComponent<BulletCleaner>().maxLifeTime = MaxBulletLifeTime;
    }
}
