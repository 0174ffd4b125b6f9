/*
 * Each frame, sets toDestroy from whether the cell's first child is active, and hides that child
 * once the second child is showing. When its trigger collider touches an object tagged "wall", the
 * cell destroys its own GameObject.
 */
using UnityEngine;



using EduUtils.Events;

using EduUtils.GameUtil;


using EduUtils;
using SelbeRio.Visual;
using SelbeRio.Data;
using EduUtils.Sound;

[ExecuteInEditMode]
public class FleetBattleCell : MonoBehaviour
{
    public SpriteRenderer ShapeRenderer;

    public bool imune;


    public bool toDestroy;

    public enum ShapeType {
        NULL,
        BIDIRECTIONAL_4,
        BIDIRECTIONAL_3,
        BIDIRECTIONAL_2,
        T_SHAPE,
        CURVE,
        ZIGZAG
    }
    public int index;
    public ShapeType currentShapeType;
    [ReadOnly]
    public ShapeType oldShapeType;

    // Start is called before the first frame update
    private void Start()
    {
        // GetOrAddComponent makes sure a ColliderEventSystem is present, so trigger callbacks
        // reach this cell.
        gameObject.GetOrAddComponent<ColliderEventSystem>().TriggerEntered += FleetBattleCell_ColliderEntered;

        ShapeRenderer.color = Color.white;
    }

    private void FleetBattleCell_ColliderEntered(ColliderEventSystem eventTarget, Collider2D other)
    {
        if (other.tag == "wall")
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    private void Update()
    {


        if (currentShapeType != oldShapeType)
        {

            oldShapeType = currentShapeType;
        }

        // FleetBattleMap fires a rocket at a cell only while this is true, unless it is in testing
        // mode.
        toDestroy = transform.GetChild(0).gameObject.activeSelf;

        // This runs after the toDestroy read, so hiding the child changes toDestroy on the next
        // frame.
        if (transform.GetChild(1).gameObject.activeSelf)
            transform.GetChild(0).gameObject.SetActive(false);

    }
}
