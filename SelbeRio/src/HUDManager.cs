/*
 * Links player events to the HUD bars, the card slots and the sound effects. Start registers the
 * clips with SoundManager, subscribes to the player's events, then calls Init to fill the bars,
 * move the player to the checkpoint and start the food drain. The food bar drains linearly through
 * a DOTween. Once it is empty, Update takes life away every frame, and when life reaches zero
 * while the player is grounded, the player dies. OnDead then raises OnLevelReset and runs Init
 * again from CurrentCheckPoint. Collected cards fill slots in order, and used cards are removed
 * with the remaining ones packed to the front.
 */
using System.Collections.Generic;
using UnityEngine;
using MoreMountains;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;
using SelbeRio.Visual;
using EduUtils.Sound;
using DG.Tweening;

public class HUDManager : MonoBehaviour
{
    public AudioClip CutClip;
    public AudioClip GunClip;
    public AudioClip CollectClip;
    public AudioClip OpenDoorClip;
    public AudioClip OnGroundClip;
    public AudioClip RunClip;
    public AudioClip PoofClip;
    public AudioClip DieClip;

    public FollowerCam Cam;
    public Transform[] CheckPoints;
    public ParticleSystemCleaner LightFX;
    public ScalingBar lifeBar;
    public ScalingBar SeedsBar;
    public ScalingBar foodBar;

    public bool testing = false;

    public ObjectSequence[] Cards;

    public ObjectSequenceNumberDisplay CollectNumber;


    /// <summary>
    /// Receives the checkpoint the player is restarted at.
    /// </summary>
    public delegate void OnPlayerKill(Vector3 lastCheckpoint);

    /// <summary>
    /// Raised by OnPlayerDead just before Init restores the level state.
    /// </summary>
    public event UnityEngine.Events.UnityAction OnLevelReset;
    /// <summary>
    /// Raised on every Reset with the checkpoint position.
    /// </summary>
    public event OnPlayerKill PlayerKillEvent;

    /// <summary>
    /// Seconds for a full bar to drain. With 60, a 100% bar empties in 60 s and a 50% bar in 30 s.
    /// </summary>
    public float foodDecreaseRate;
    /// <summary>
    /// Subtracted from life once per frame while food is empty, so the loss per second depends on
    /// the frame rate.
    /// </summary>
    public float decreaseLifeIndex;

    public PlatformCharacterManager Player;

    /// <summary>
    /// Index of the next free card slot.
    /// </summary>
    protected int activedCardIndex = 0;

    private Tween foodTween;
    private AudibleSound currentShootSound;
    private AudibleSound currentRunSound;
    private AudibleSound currenGroundSound;

    [ReadOnlyAttribute]
    public Vector3 CurrentCheckPoint;

    /// <summary>
    /// Count of seeds collected, shown by CollectNumber.
    /// </summary>
    private int collectedIndex = 0;

    private SoundManager sManager;
    private SoundClip CutSound;
    private SoundClip GunSound;
    private SoundClip CollectSound;
    private SoundClip OpenDoorSound;
    private SoundClip OnGroundSound;
    private SoundClip RunSound;
    private SoundClip DieSound;
    private SoundClip poofSoundClip;

    private void Start()
    {
        SoundManager.reset();
        sManager = SoundManager.getInstance();
        CutSound = sManager.addSound(CutClip, "SFX");
        GunSound = sManager.addSound(GunClip, "SFX");
        CollectSound = sManager.addSound(CollectClip, "SFX");
        OpenDoorSound = sManager.addSound(OpenDoorClip, "SFX");
        OnGroundSound = sManager.addSound(OnGroundClip, "SFX");
        RunSound = sManager.addSound(RunClip, "SFX");
        DieSound = sManager.addSound(DieClip, "SFX");
        poofSoundClip = sManager.addSound(PoofClip, "SFX");

        // RunSound and poofSoundClip keep the default relative volume.
        CutSound.RelativeVolume = 0.2f;
        OnGroundSound.RelativeVolume = 0.2f;
        DieSound.RelativeVolume = 0.1f;
        GunSound.RelativeVolume = 0.2f;
        CollectSound.RelativeVolume = 0.2f;
        OpenDoorSound.RelativeVolume = 0.25f;

        Player.OnCardCollected += OnPlayerCollectCard;
        Player.OnCardUsed += OnPlayerUsedCard;
        Player.OnFoodCollected += OnPlayerCollectFood;
        Player.OnLifeCollected += OnPLayerCollectLife;
        Player.OnTakeLife += OnPlayerTakeLife;
        Player.OnDead += OnPlayerDead;
        Player.OnGround += Player_OnGround;
        Player.BarrelDestroyed += Player_BarrelDestroyed;
        Player.BoxOpened += Player_BoxOpened;
        // Seeds are tracked only when isCollectSeeds is already set at Start.
        if (Player.isCollectSeeds)
            Player.OnSeedCollected += Player_OnSeedCollected;
        Player.OnCheckPointChangerd += Player_OnCheckPointChangerd;

        // CheckPoints needs at least one element. Its first element's local position is the
        // starting checkpoint.
        CurrentCheckPoint = CheckPoints[0].localPosition;
        Init();
    }

    private void Player_BoxOpened()
    {
        sManager.Play(OpenDoorSound, sManager.DefaultGameObject, true);
    }

    private void Player_BarrelDestroyed()
    {
        sManager.Play(poofSoundClip, sManager.DefaultGameObject, true);
    }

    private void Player_OnGround()
    {
    }

    private void Player_OnSeedCollected()
    {
        CollectSound.Play();
        // At 6.25 per seed, 16 seeds reach 100, which freezes the player and advances the game
        // track by 2.
        SeedsBar.precentage += 6.25f;
        collectedIndex++;
        CollectNumber.setNumber(collectedIndex);
        if (SeedsBar.precentage >= 100)
        {
            Debug.Log("END GAME GOOD!");
            Player.player.Freeze();
            GameTrackManager.getInstance().Advance(2);
        }
    }

    private void Player_OnCheckPointChangerd(Vector3 currCheckPoint)
    {
        CurrentCheckPoint = currCheckPoint;
    }

    public void Init()
    {
        // In testing mode the player's current world position becomes the checkpoint.
        CurrentCheckPoint = testing ? Player.transform.position : CurrentCheckPoint;
        Reset();
        DoFoodTween();
    }

    void Update()
    {
        // At 60 fps with decreaseLifeIndex 0.1, life drops by 6 per second.
        if (foodBar.precentage <= 0)
        {
            OnPlayerTakeLife(decreaseLifeIndex, false);
        }
        // Death waits until the player is grounded. Player.dead stops it from triggering again on
        // later frames.
        if (lifeBar.precentage <= 0 && !Player.dead && Player.corgi.State.IsGrounded)
        {
            DieSound.Play();
            Player.Die();
        }
        if (Player.isShooting)
        {
            // The looping gun sound starts once. When shooting stops, only the loop is cleared, so
            // the current play finishes instead of being cut off.
            if (!sManager.IsPlaying(GunSound))
            {
                currentShootSound = sManager.Play(GunSound, sManager.DefaultGameObject, false);
                currentShootSound.loop = true;
            }
        }
        else if(currentShootSound != null && currentShootSound.isPlaying)
        {
            currentShootSound.loop = false;
        }

        if (Player.player.MovementState.CurrentState == CharacterStates.MovementStates.Walking)
        {
            if (!sManager.IsPlaying(RunSound))
            {
                currentRunSound = sManager.Play(RunSound, sManager.DefaultGameObject, false);
                // The run sound plays at half its actual volume.
                currentRunSound.ActualVolume *=0.5f;
                currentRunSound.loop = true;
            }
        }
        else if (currentRunSound != null && currentRunSound.isPlaying)
        {
            currentRunSound.loop = false;
        }
        // jumped still holds the previous frame's airborne state because it is updated only after
        // this check. Landing is detected on the first grounded frame after a jump or fall.
        if (jumped && Player.corgi.State.IsGrounded && !sManager.IsPlaying(OnGroundSound))
        {
            currenGroundSound = sManager.Play(OnGroundSound, sManager.DefaultGameObject, false);
            if (currenGroundSound.isPlaying)
                currenGroundSound.loop = false;
        }

        jumped = Player.player.MovementState.CurrentState == CharacterStates.MovementStates.Jumping || Player.player.MovementState.CurrentState == CharacterStates.MovementStates.Falling;
    }

    public bool jumped;

    void OnPlayerDead()
    {
        if (OnLevelReset != null)
        {
            OnLevelReset();
        }

        // Kill(false) stops the drain without calling FoodEmpty; Init starts a new one.
        foodTween.Kill(false);
        Init();
    }

    /// <summary>
    /// Fills both bars, stops the food drain, unfreezes the player, moves them to the checkpoint
    /// and hides every card. Init starts the drain again afterwards.
    /// </summary>
    public void Reset()
    {
        lifeBar.precentage = 100;
        foodBar.precentage = 100;
        foodTween.Kill(false);

        Player.player.UnFreeze();

        Player.ResetPosition(CurrentCheckPoint);
        activedCardIndex = 0;


        if (PlayerKillEvent != null)
        {
            PlayerKillEvent(CurrentCheckPoint);
        }

        // An empty list makes UpdateCards hide every slot.
        List<ObjectSequence> actives = new List<ObjectSequence>();

        UpdateCards(actives);

    }

    private void OnPlayerCollectCard(int cardIndex)
    {

        // Once every slot is filled, further cards are ignored and no sound plays.
        if (activedCardIndex >= Cards.Length)
        {
            return;
        }
        CollectSound.Play();
        Cards[activedCardIndex].gameObject.SetActive(true);
        Cards[activedCardIndex].setCurrentChildIndex(cardIndex);

        ParticleSystemCleaner fx = Instantiate(LightFX, Cards[activedCardIndex].gameObject.transform.position, Quaternion.identity);
        fx.transform.SetParent(Cards[activedCardIndex].gameObject.transform);
        
        activedCardIndex++;

    }


    private void OnPlayerUsedCard(int cardIndex)
    {
        sManager.Play(OpenDoorSound, sManager.DefaultGameObject, true);

        List<ObjectSequence> actives = new List<ObjectSequence>();

        // Removes every active card whose child index matches, including duplicates, and keeps the
        // rest in slot order.
        for (int i = 0; i < Cards.Length; i++)
        {
            if (Cards[i].gameObject.activeSelf)
            {
                if (Cards[i].CurrentChildIndex == cardIndex)
                    Cards[i].gameObject.SetActive(false);
                else
                {
                    actives.Add(Cards[i]);
                }
            }

        }
        // After the packing, the next free slot directly follows the kept cards.
        activedCardIndex = actives.Count;

        UpdateCards(actives);
    }

    private void OnPlayerTakeLife(float value, bool doSound = false)
    {
        if (doSound)
        {
            sManager.Play(CutSound, sManager.DefaultGameObject, true);
        }
        // Update also calls this every frame, with doSound false, while food is empty.
        lifeBar.precentage -= value;
    }

    private void OnPLayerCollectLife(float value)
    {
        sManager.Play(CollectSound, sManager.DefaultGameObject, true);
        lifeBar.precentage += value;
    }
    private void OnPlayerCollectFood(float value)
    {
        sManager.Play(CollectSound, sManager.DefaultGameObject, true);
        foodTween.Kill(false);
        foodBar.precentage += value;
        // The tween restarts from the new level, so its duration is worked out again. With a rate
        // of 60, 40 + 30 gives 70, which drains in 42 s.
        DoFoodTween();
    }

    protected void DoFoodTween()
    {
        float duration = foodBar.precentage * foodDecreaseRate / 100;
        // The getter and setter let the tween drive the bar from its current value down to 0.
        foodTween = DOTween.To(getBarPrecentage, setBarPrecentage, 0, duration).SetEase(Ease.Linear).OnComplete(FoodEmpty);
    }

    /// <summary>
    /// Only logs a message. The life drain comes from Update checking the food bar.
    /// </summary>
    internal void FoodEmpty()
    {
        Debug.Log("No more food!");

    }

    internal float getBarPrecentage()
    {
        return foodBar.precentage;
    }

    internal void setBarPrecentage(float v)
    {
        foodBar.precentage = v;
    }

    /// <summary>
    /// Hides every slot, then copies each kept card's child index into slots 0, 1, 2 and so on, and
    /// gives each shown slot a fresh LightFX. The ascending copy reads correctly because each
    /// source slot index is at least its destination, so no source is overwritten before it is
    /// read.
    /// </summary>
    protected void UpdateCards(List<ObjectSequence> ActivedCards)
    {
        for (int i = 0; i < Cards.Length; i++)
        {
            Cards[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < ActivedCards.Count; i++)
        {
            Cards[i].setCurrentChildIndex(ActivedCards[i].CurrentChildIndex);
            Cards[i].gameObject.SetActive(true);
            ParticleSystemCleaner fx = Instantiate(LightFX, Cards[i].gameObject.transform.position, Quaternion.identity);
            fx.transform.SetParent(Cards[i].gameObject.transform);
        }
    }
}
