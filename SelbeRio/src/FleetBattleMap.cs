/*
 * A grid puzzle in which radars find hidden ship cells and rockets reveal them. Init links mouse
 * clicks on every cell and gives r_manager the radar and rocket counts. A radar waits detectDelay,
 * then checks the neighbours of the clicked cell; if any unhit shape cell is among them, it
 * highlights them and records a group. A rocket, allowed only on highlighted cells unless testing
 * is set, flies to the cell and marks it immune. It also reveals the matching RightShapes part and
 * clears that cell's group. One second after each launch, ResetGrid either ends the round with
 * StarsFX or re-enables clicks. Once every cell has fallen and been destroyed, Update raises
 * GameDone(IsComplete()) and removes the map.
 */
using EduUtils;
using SelbeRio.Data;
using EduUtils.Events;
using EduUtils.GameUtil;
using SelbeRio.Visual;
using SelbeRio.Visual.Effects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class FleetBattleMap : MonoBehaviour
{
    public int availableRockets;
    public int availableRadars;

    public ShakeBehaviour CameraShake;

    public ParticleSystemCleaner StarsFX;

    /// <summary>
    /// Each group holds a radar's cell plus the non-immune neighbours it highlighted. Rocketing any
    /// member removes the whole group.
    /// </summary>
    List<List<FleetBattleCell>> AllGroups = new List<List<FleetBattleCell>>();

    public float rocketSpeed = 10;

    /// <summary>
    /// Indexed by ShapeType minus one; for example, CURVE (5) maps to RightShapes[4]. Each child is
    /// selected by a cell's index, and a shape counts as found when all its children are active.
    /// </summary>
    public Transform[] RightShapes;
    public Transform point;

    public Ease rocketFlyType = Ease.Linear;

    public ParticleSystemCleaner ExplosionFX;

    /// <summary>
    /// Cleared when a rocket launches and set again by CheckForCompleteShapes, so only one rocket
    /// is in flight at a time.
    /// </summary>
    public bool canClick = true;

    public Transform RocketPrefab;

    public RightBehaviour r_manager;

    public FleetBattleGrid Grid;


    public float detectDelay;
    Transform Rocket;

    TimeCalculator tCalc;
    public float dist;

    public bool gameDone = false;
    public bool testing = false;

    /// <summary>
    /// Once set, OnGridCellClick ignores every further click.
    /// </summary>
    bool complete = false;

    public bool clearGrid = false;


    public event UnityAction<bool> GameDone;
    public event UnityAction BombLaunched;
    public event UnityAction RadarPlaced;

    // Start is called before the first frame update
    void Start()
    {
        

    }

    /// <summary>
    /// Must run before any clicks count. FleetBattleMain calls it right after instantiating the
    /// map.
    /// </summary>
    public void Init()
    {

        tCalc = new TimeCalculator(dist);

        //Initiate cells clicks
        for (int i = 0; i < Grid.Length; i++)
        {
            for (int j = 0; j < Grid[i].elements.Length; j++) {
                Grid[i][j].gameObject.AddComponent<FleetBattleCellMouseEvent>().MouseEvent += OnGridCellClick;
            }
        }
        MouseEventProccessor.Instance.captureMouseMouveEvents = true;
        //Initiate radar and rocket
        r_manager.Init(availableRadars, availableRockets);
        
    }

    /// <summary>
    /// When no rockets remain, it blocks clicks and starts StarsFX, whatever shapes have been
    /// found. Otherwise it re-enables clicks and sets complete only when every shape part is
    /// active.
    /// </summary>
    void CheckForCompleteShapes()
    {

        if (r_manager.RocketNumber.currentNumber <= 0)
        {
            canClick = false;
            Instantiate(StarsFX, Vector3.zero, Quaternion.identity).ParticleSystemDone += FleetBattleMap_ParticleSystemDone;
            return;
        }
        else {
            canClick = true;
        }

        //check for any shape fragment deactivated
        bool completeShape = true;

        foreach (Transform shape in RightShapes)
        {
            for (int i = 0; i < shape.transform.childCount; i++)
            {
                if (!shape.transform.GetChild(i).gameObject.activeSelf)
                {
                    completeShape = false;
                    return;
                }

            }

        }

        if (!completeShape)
        {
            return;
        }

        complete = true;
        Instantiate(StarsFX, Vector3.zero, Quaternion.identity).ParticleSystemDone += FleetBattleMap_ParticleSystemDone;
        return;
    }
    /// <summary>
    /// Same scan as above, but break leaves only the inner loop. completeShape stays false once any
    /// part is inactive; for example, one hidden part out of six gives false.
    /// </summary>
    bool IsComplete()
    {
        //check for any shape fragment deactivated
        bool completeShape = true;

        foreach (Transform shape in RightShapes)
        {
            for (int i = 0; i < shape.transform.childCount; i++)
            {
                if (!shape.transform.GetChild(i).gameObject.activeSelf)
                {
                    completeShape = false;
                    break;
                }

            }

        }

        return completeShape;
    }

    // Update is called once per frame
    void Update()
    {
        // Destroy takes effect after this frame, so GameDone fires once per map instance.
        if (gameDone)
        {

            if (GameDone != null)
                GameDone(IsComplete());

            Destroy(gameObject);
        }

        else
            gameDone = AllCellDestoryed();
    }

    /// <summary>
    /// Unity's == treats destroyed cells as null, so this becomes true only after every cell is
    /// gone, or at once for an empty grid.
    /// </summary>
    bool AllCellDestoryed()
    {

        for (int i = 0; i < Grid.Length; i++)
        {
            for (int j = 0; j < Grid[i].elements.Length; j++)
            {
                if (Grid[i][j] != null)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Random gravity between 0.2 and 1 makes cells fall at different speeds until their "wall"
    /// trigger destroys them, which lets AllCellDestoryed end the game.
    /// </summary>
    private void FleetBattleMap_ParticleSystemDone(ParticleSystemEvent target)
    {

        for (int i = 0; i < Grid.Length; i++)
        {
            for (int j = 0; j < Grid[i].elements.Length; j++)
            {
                Rigidbody2D RB = Grid[i][j].GetComponent<Rigidbody2D>();
                RB.bodyType = RigidbodyType2D.Dynamic;
                RB.gravityScale = UnityEngine.Random.Range(0.2f, 1);
            }
        }
    }

    /// <summary>
    /// Already-hit cells are immune. A ready rocket takes priority over a radar.
    /// </summary>
    void OnGridCellClick(FleetBattleCell target, MouseEventType type)
    {

        if (type == MouseEventType.CLICK && !complete)
        {


            if (target.imune)
                return;

            if (canClick)
            {

                //Check if has a rocket ready to launch
                if (r_manager.Rocket != null)
                {
                    // Outside testing, only cells whose highlight child is active, meaning found
                    // by a radar, can be targeted.
                    if (!testing)
                        if (!target.toDestroy)
                            return;

                    canClick = false;

                    LaunchRocket(target);

                    r_manager.UpdateRocketNumber();
                    return;
                }
                else if (r_manager.Radar == null) {
                    
                    return;
                }
                // The radar is reparented to the clicked cell and taken from r_manager. Radar is
                // nulled so the next radar click needs a new radar.
                r_manager.UpdateRadarNumber();
                //Place the radar in point and destroy the object from the manager
                r_manager.Radar.transform.SetParent(target.transform);
                r_manager.ResetRadar();
                Transform newRadar = r_manager.Radar;
                r_manager.Radar = null;
                // Child 1 is the radar's first sprite; DetectEnemy switches to child 2 when it
                // finds something.
                newRadar.transform.GetChild(1).gameObject.SetActive(true);
                newRadar.localPosition = Vector3.zero;

                if (RadarPlaced != null)
                    RadarPlaced.Invoke();

                //Begin detection sweep
                StartCoroutine(DetectEnemy(target, newRadar));

            }


        }
    }
    

    /// <summary>
    /// The shape reveal and group clearing run at launch. The hit effects, immunity and the
    /// completion check wait until the tween arrives.
    /// </summary>
    void LaunchRocket(FleetBattleCell target)
    {
        Rocket = Instantiate(RocketPrefab, point.position, Quaternion.identity);

        float moveTime = tCalc.calcTime(Rocket.transform.position, target.transform.position);

        Rocket.DOMove(target.transform.position, moveTime)
            .SetEase(rocketFlyType)
            .OnComplete(() =>
            {

                if (BombLaunched != null)
                    BombLaunched();

                Instantiate(ExplosionFX, target.transform.position, Quaternion.identity);

                //Disable the entire cell sprite
                target.transform.GetChild(2).gameObject.SetActive(false);
                target.transform.GetChild(0).gameObject.SetActive(false);
                // Child 1 is shown only for shape cells, so an empty cell shows nothing after the
                // hit.
                target.transform.GetChild(1).gameObject.SetActive(target.currentShapeType != FleetBattleCell.ShapeType.NULL);

                target.imune = true;

                complete = IsComplete();
                if (complete)
                {
                    // When the last part is revealed, the waiting rocket and the radar/rocket UI
                    // are removed.
                    if(r_manager.Rocket!=null)
                        Destroy(r_manager.Rocket.gameObject);
                    r_manager.gameObject.SetActive(false);
                }
            });

        // 0.2 seconds of slack lets OnComplete run before the rocket is destroyed.
        Destroy(Rocket.gameObject, moveTime + 0.2f);

        // Called by name, so renaming ResetGrid breaks this. The one-second delay does not depend
        // on flight time.
        Invoke("ResetGrid", 1f);

        if (target.currentShapeType != FleetBattleCell.ShapeType.NULL)
        {
            DisableShapePart((int)target.currentShapeType - 1, target);
            ClearGridGroup(target);
        }
    }

    /// <summary>
    /// If no group contains the target, ToClear stays empty and Remove does nothing. Hiding child 0
    /// sets members' toDestroy to false, so they need a new radar before a rocket can hit them.
    /// </summary>
    void ClearGridGroup(FleetBattleCell target)
    {
        List<FleetBattleCell> ToClear = new List<FleetBattleCell>();

        //find the group of the target const
        foreach (List<FleetBattleCell> G in AllGroups)
            if (G.Contains(target))
            {
                ToClear = G;
                break;
            }

        foreach (FleetBattleCell C in ToClear)
        {
            if (!C.imune)
            {
                C.transform.GetChild(0).gameObject.SetActive(false);
                C.transform.GetChild(1).gameObject.SetActive(false);
            }
        }

        AllGroups.Remove(ToClear);


    }
    void DisableShapePart(int shapeIndex, FleetBattleCell cell)
    {

        RightShapes[shapeIndex].transform.GetChild(cell.index).gameObject.SetActive(true);

    }

    /// <summary>
    /// Only the neighbours are tested, not the clicked cell itself. A neighbour counts if its shape
    /// is not NULL and it is not immune.
    /// </summary>
    protected IEnumerator DetectEnemy(FleetBattleCell target, Transform Radar)
    {
        yield return new WaitForSeconds(detectDelay);

        //detect cells that are neighbor from on directly origin

        GridPoint Point = Grid.getPositionOfDirectChild(target);
        GridPoint[] Neighbors = Grid.getNeighbors(Point);

        //Search for an enemy in the neightbors

        bool valid = false;
        for (int i = 0; i < Neighbors.Length; i++)
        {
            FleetBattleCell cell = Grid[Neighbors[i].x][Neighbors[i].y];
            if (cell.currentShapeType != FleetBattleCell.ShapeType.NULL && !cell.imune)
            {
                valid = true;
                break;
            }
        }

        IEnumerator radSoundEnumerator = MakeRadarSoundClip();

        // StartCoroutine runs to the first yield right away, so even on a find the sound plays
        // once before StopCoroutine.
        StartCoroutine(radSoundEnumerator);

        if (valid == true)
        {
            StopCoroutine(radSoundEnumerator);
            List<FleetBattleCell> Group = new List<FleetBattleCell>();
            Group.Add(target);
            
            //move radar swapping the activation of the sprites (old radar and found radar)
            Radar.transform.GetChild(1).gameObject.SetActive(false);
            Radar.transform.GetChild(2).gameObject.SetActive(true);

            yield return new WaitForSeconds(1.5f);

            //Show the higlight of the found cells
            for (int i = 0; i < Neighbors.Length; i++)
            {

                // All non-immune neighbours are highlighted, including empty ones, so a rocket may
                // land on a cell with no shape.
                FleetBattleCell cell = Grid[Neighbors[i].x][Neighbors[i].y];
                if (cell.imune == false)
                {
                    cell.transform.GetChild(0).gameObject.SetActive(true);
                    Group.Add(cell);
                }

            }

            AllGroups.Add(Group);

            target.transform.GetChild(0).gameObject.SetActive(true);
            
            //Destory radar sprite
            Destroy(Radar.gameObject);
        }
        else
        {
            // With plays at 0, 0.8 and 1.6 seconds, three radar sounds play before this stop.
            yield return new WaitForSeconds(2f);

            StopCoroutine(radSoundEnumerator);
            Destroy(Radar.gameObject);
        }

    }

    /// <summary>
    /// Plays the radar sound up to four times, 0.8 seconds apart, through the RadarPlaced event.
    /// </summary>
    IEnumerator MakeRadarSoundClip()
    {
        for (int i = 0; i <4; i++)
        {
            if (RadarPlaced != null)
                RadarPlaced.Invoke();
            yield return new WaitForSeconds(0.8f);
        }
    }

    void ResetGrid()
    {
        CheckForCompleteShapes();

    }

}
