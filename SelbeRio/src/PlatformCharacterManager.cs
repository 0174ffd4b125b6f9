/*
 * Each frame, OnGround fires on the frame the player lands. While Fire1 is held, nextShot counts
 * down and the closest enemy or barrel becomes the target. Each trigger contact checks every
 * pickup type separately, so one object can raise several events. Collected card indices are kept
 * in cards; UseCard spends them on a ConsoleManager, and ResetPosition clears them along with
 * dead.
 */
using System.Collections.Generic;
using System.Linq;
using MoreMountains.CorgiEngine;
using SelbeRio.Visual;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The platformer's player: raises the HUD's events from what it touches (Food, Healt, Damage, cards, card consoles,
/// seeds, checkpoints, Activable objects) and, while "Fire1" is held, shoots its Bullet every shootDelay at the
/// nearest EnemyController or Barrel. Pickups are hidden when collected; cards (tag "card") carry their index as an
/// ObjectSequence's current child, seeds are tagged "seed" and checkpoints "checkpoint".
/// </summary>
public class PlatformCharacterManager : MonoBehaviour
{
    public Character player;
    public CorgiController corgi;
    public Bullet Bullet;
    public float shootDelay;
    public bool isCollectSeeds;
    public bool dead;
    public bool isShooting;

    public event UnityAction<int> OnCardCollected;
    public event UnityAction<int> OnCardUsed;
    public event UnityAction<float> OnFoodCollected;
    public event UnityAction<float> OnLifeCollected;
    public event UnityAction<float, bool> OnTakeLife;
    public event UnityAction OnDead;
    public event UnityAction OnGround;
    public event UnityAction BarrelDestroyed;
    public event UnityAction BoxOpened;
    public event UnityAction OnSeedCollected;
    public event UnityAction<Vector3> OnCheckPointChangerd;

    /// <summary>
    /// Indices of the cards collected and not yet used; the same index can appear more than once.
    /// </summary>
    private readonly List<int> cards = new List<int>();
    /// <summary>
    /// Grounded state from the previous frame, so that OnGround fires only when the player becomes
    /// grounded.
    /// </summary>
    private bool grounded;
    /// <summary>
    /// Seconds left until the next shot; a shot may fire once this reaches zero or below.
    /// </summary>
    private float nextShot;

    public void Die()
    {
        dead = true;
        // The character is frozen before the listeners hear OnDead.
        player.Freeze();
        if (OnDead != null) OnDead();
    }

    public void ResetPosition(Vector3 position)
    {
        transform.localPosition = position;
        dead = false;
        cards.Clear();
    }

    private void Update()
    {
        // Compares with the previous frame's value before the next line overwrites it.
        if (corgi.State.IsGrounded && !grounded && OnGround != null) OnGround();
        grounded = corgi.State.IsGrounded;
        isShooting = Input.GetButton("Fire1");
        // The countdown runs only while Fire1 is held; with shootDelay 0.5, held fire shoots every
        // 0.5 s.
        if (!isShooting || (nextShot -= Time.deltaTime) > 0f) return;
        // Searches every EnemyController and Barrel in the scene and orders them by world distance
        // to take the nearest.
        Component target = FindObjectsOfType<EnemyController>().Concat<Component>(FindObjectsOfType<Barrel>())
            .OrderBy(t => Vector3.Distance(t.transform.position, transform.position)).FirstOrDefault();
        // Without a target, nextShot stays at zero or below, so the next shot fires as soon as a
        // target appears.
        if (target == null) return;
        nextShot = shootDelay;
        // The damage below goes straight to the target, apart from the bullet spawned here.
        Instantiate(Bullet, transform.position, Quaternion.identity).Init(target.transform);
        if (target is EnemyController)
        {
            ((EnemyController)target).TakeHP(Bullet.maxDamage, this);
            return;
        }
        var barrel = (Barrel)target;
        barrel.TakeHP();
        // The barrel is destroyed and BarrelDestroyed is raised only once its HP reaches zero or
        // below.
        if (barrel.currentHP() > 0) return;
        barrel.DestroyMe();
        if (BarrelDestroyed != null) BarrelDestroyed();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject item = other.gameObject;
        Food food = item.GetComponent<Food>();
        Healt healt = item.GetComponent<Healt>();
        Damage damage = item.GetComponent<Damage>();
        ConsoleManager console = item.GetComponent<ConsoleManager>();
        Activable activable = item.GetComponent<Activable>();
        // These checks are independent: an object that carries both Food and Damage raises both
        // events.
        if (food && OnFoodCollected != null) OnFoodCollected(food.CollectFoodValue);
        if (healt && OnLifeCollected != null) OnLifeCollected(healt.CollectedHealthValue);
        if (damage && OnTakeLife != null) OnTakeLife(damage.maxHitDamage, true);
        if (console) UseCard(console);
        if (activable)
        {
            activable.OpenDoorAction();
            if (BoxOpened != null) BoxOpened();
        }
        // Reports the checkpoint's local position, the same space ResetPosition writes to.
        if (item.tag == "checkpoint" && OnCheckPointChangerd != null) OnCheckPointChangerd(item.transform.localPosition);
        if (item.tag == "seed" && OnSeedCollected != null) OnSeedCollected();
        if (item.tag == "card")
        {
            // Stores the index that the card's ObjectSequence shows now, then reports that entry.
            cards.Add(item.GetComponent<ObjectSequence>().CurrentChildIndex);
            if (OnCardCollected != null) OnCardCollected(cards[cards.Count - 1]);
        }
        // Food, health, seeds and cards are deactivated so they cannot be collected twice; damage,
        // consoles and activables stay active.
        if (food || healt || item.tag == "seed" || item.tag == "card") item.SetActive(false);
    }

    private void UseCard(ConsoleManager console)
    {
        // An open console is skipped; CheckCard receives the whole card list and decides whether
        // the console opens.
        if (console.isOpen) return;
        console.CheckCard(cards, this);
        // Only when CheckCard opened the console is its card spent; Remove drops a single matching
        // entry.
        if (!console.isOpen) return;
        cards.Remove(console.consoleCardIndex);
        if (OnCardUsed != null) OnCardUsed(console.consoleCardIndex);
    }
}
