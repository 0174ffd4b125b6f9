/*
 * An enemy that patrols back and forth between two points with DOTween local moves, pausing a
 * random time at each end. Every frame it casts a ray ahead in the direction it faces, given by
 * the sign of its x scale. While that ray hits a Player-tagged collider, it pauses the patrol and
 * fires projectiles on a timer through Geom.launchObj. TakeHP lowers maxHP and may turn the enemy
 * around, and Update destroys the enemy once maxHP reaches zero. Flags set along the way pick the
 * idle, moving or attack animation at the end of Update.
 */
using UnityEngine;
using DG.Tweening;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using SelbeRio.Visual;


public class EnemyController : MonoBehaviour
{
    public float maxHP = 100f;
    public float moveDuration = 0.1f;
    public float maxDelay;
    public float minDelay;
    public float sDistance = 10f;
    public ParticleSystemCleaner KillFX;
    public ParticleSystemCleaner HitFX;
    public Transform Point_A;
    public Transform Point_B;
    public Animator EnemyAnim;
    public GameObject Projectile;
    public Transform SpawnPosition;
    public Transform GoPosition;
    public float FireRate;
    public float maxVelocity;
   
    /// <summary>
    /// The x offset is mirrored by facing (added when facing right, subtracted when facing left); y
    /// is added on top of a fixed 0.6 lift above the pivot.
    /// </summary>
    protected Vector2 RaycastOriginOffset = new Vector2(0f, 0f);
    public LayerMask TargetLayerMask;


    protected RaycastHit2D raycast;
    public bool isColliding;
    protected Vector2 raycastOrigin;
    protected Vector2 direction;
    /// <summary>
    /// Countdown to the next shot. Start sets it to FireRate, and Update lowers it only on frames
    /// when the ray sees the player.
    /// </summary>
    protected float _nextShotInSeconds;

    public enum State
    {
        IDLE_MOVING,
        IDLE_STATIC,
        MOVING,
        ATACK
    }
    public State stateType;

    public enum Point
    {
        POINT_A,
        POINT_B
    }

    public Point StartPoint;
    protected Transform _nextPoint;
    protected Tween MoveTween;
    protected float delay = .1f;
    /// <summary>
    /// Starts true, so the first Move happens once the initial 0.1 s delay runs out.
    /// </summary>
    protected bool _Reached = true;
    protected bool isFacingRight;
    public float animDelay = 0.1f;
    bool seenPlayer;
    bool moving;
    public bool playerShooting;
    bool shooting;
    /// <summary>
    /// How long the attack animation stays on after a shot begins before shooting is cleared.
    /// </summary>
    float shootDelay = 0.5f;
    /// <summary>
    /// Lag between the start of the attack and the projectile spawn: 0.25 s the first time, then
    /// 0.5 s after each shot.
    /// </summary>
    float waitAfterAnimDelay = 0.25f;

    void Start ()
    {
        if (Point_A.localPosition.x > transform.localPosition.x)
            Debug.LogError("POINT_A.position.x  must be less than transform.position.x!. The character must to fit between the 2 points!");

        // _nextPoint is set to the start point itself because Move flips it before tweening. With
        // POINT_A, the enemy sits at A and its first tween goes to B.
        transform.localPosition = StartPoint == Point.POINT_A ? Point_A.localPosition : Point_B.localPosition;
        _nextPoint = StartPoint == Point.POINT_A ? Point_A : Point_B;
        _nextShotInSeconds = FireRate;

    }


    void Update()
    {
        // Destroy takes effect only at the end of the frame, so the rest of this Update still
        // runs.
        if (maxHP <= 0)
        {
            if (KillFX != null)
               Instantiate(KillFX, transform.position, Quaternion.identity);

            Destroy(gameObject);
        }
        isFacingRight = transform.localScale.x > 0f;
        direction = isFacingRight ? transform.right : -transform.right;
        raycastOrigin.x = isFacingRight ? this.transform.position.x + RaycastOriginOffset.x
                                        : this.transform.position.x - RaycastOriginOffset.x;
        raycastOrigin.y = this.transform.position.y + 0.6f + RaycastOriginOffset.y;

        raycast = MMDebug.RayCast(raycastOrigin, direction, sDistance, TargetLayerMask, Color.yellow, true);
        // RaycastHit2D converts to true only when the ray hit a collider.
        isColliding = raycast;

       // A hit on a "floor"-tagged collider counts as seeing nothing, so the patrol resumes.
       if (raycast && raycast.collider.tag != "floor")
        {
                if(raycast.collider.tag == "Player")
                {
                    MoveTween.Pause();
                    moving = false;
                    seenPlayer = true;
                    // With FireRate 2, shooting becomes true after 2 s of sight. The projectile
                    // spawns 0.25 s later, the first time, and the timer then restarts at
                    // FireRate.
                    if ((_nextShotInSeconds -= Time.deltaTime) < 0.0f)
                    {
                        shooting = true;
                        if ((waitAfterAnimDelay -= Time.deltaTime) < 0.0f)
                        {

                            _nextShotInSeconds = FireRate;
                            waitAfterAnimDelay = 0.5f;
                            Geom.launchObj(
                                Instantiate(this.Projectile, SpawnPosition.position, Quaternion.identity),
                                SpawnPosition.position, GoPosition.position, maxVelocity);
                        }

                    }
                }
        }
        else
        {
            // While playerShooting is set, the patrol stays paused and the seen and moving flags
            // keep their old values.
            if (playerShooting)
                return;
            seenPlayer = false;
            moving = true;
            MoveTween.Play();
        }
        if (!seenPlayer && !playerShooting)
        {
            var currScale = transform.localScale;
            // Faces the patrol target: heading to A gives -0.5 (left), heading to B gives +0.5
            // (right).
            currScale.x = _nextPoint == Point_A ? -0.5f : 0.5f;
            transform.localScale = currScale;
        }



       // The delay counts down only after arrival. Move clears _Reached, so Move runs once per
       // arrival.
       if (_Reached)
        {
            delay -= Time.deltaTime;
            if (delay < 0.0f)
            {
                Move();
            }
        }
        
        // Idle is played when the enemy has seen the player, is stopped or is waiting at a point,
        // unless an attack is in progress. The early returns keep the attack animation from being
        // replaced.
        if ((seenPlayer || !moving) || _Reached)
        {
            if (!shooting)
            {
                EnemyAnim.Play("idle_inamic_gandac");
                return;
            }
        }
         if ( (!seenPlayer && moving) && !shooting)
        {
            EnemyAnim.Play("moving_inamic_gandac");
            return;
        }
        EnemyAnim.Play("ataca_in_fata_inamic_gandac");
        // Keeps the attack animation for 0.5 s, then clears shooting and restores the timer.
        if ((shootDelay -= Time.deltaTime) < 0f)
        {
            
            shooting = false; shootDelay = 0.5f;
        }
    }
    void OnDrawGizmosSelected()
    {
        if (Point_A == null || Point_B == null)
        {
            Debug.LogWarning("You must attach point A and point B");
            return;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawLine(Point_A.position, Point_B.position);
    }

    public void Move()
    {
        _Reached = false;
        moving = true;
        _nextPoint = _nextPoint == Point_B ? Point_A : Point_B;
        // The point's localPosition becomes the enemy's local target, so the positions agree only
        // when the enemy and the point share a parent. OnComplete marks arrival.
        MoveTween = transform.DOLocalMove(_nextPoint.localPosition, moveDuration).SetEase(Ease.Linear).OnComplete(OnReachedPosition);

    }

    protected void OnReachedPosition()
    {
        
        _Reached = true;
        // Random pause between minDelay and maxDelay before the next leg.
        delay = Random.Range(minDelay, maxDelay);
    }

    public void TakeHP(float damage, PlatformCharacterManager player)
    {
        MoveTween.Pause();
        // When the forward ray hits nothing, the scale sign flips and the enemy turns around. A
        // hit leaves the facing unchanged.
        if (!raycast)
        {
            var currScale = transform.localScale;
            if (currScale.x > 0)
                currScale.x = -0.5f;
            else
                currScale.x = 0.5f;
            transform.localScale = currScale;
        }

        // Places the hit effect 0.5 units ahead on x, at a random height within ±0.5.
        // isFacingRight comes from the last Update, before any flip made above.
        Vector3 pos = new Vector3( isFacingRight ? transform.position.x + 0.5f : transform.position.x - 0.5f, Random.Range(transform.position.y - 0.5f, transform.position.y + 0.5f));
        if (HitFX != null)
        {
            Instantiate(HitFX, pos, Quaternion.identity);
        }
        // Death is handled by Update's maxHP check, not here.
        maxHP -= damage;
    }
}
