/*
 * Each frame the guard casts a ray in the direction it faces. If the ray hits the target layers
 * while the player is unpaused, in the guard's room and outside shadow, the player is paused, and
 * half a second later the player is frozen, a dialog box is spawned and FreezeAll is raised.
 * Clicking the dialog's next button removes the box and raises AlertEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using MoreMountains.Tools;
using EduUtils.Events;

public class GuardManager : MonoBehaviour
{
    public float seenDistance = 10f;
    public Transform DialogPrefab;
    public Transform DialogPosition;
    public int guardRoomIndex;
    //layer to determine what is seen
    public LayerMask TargetLayerMask;
    protected RaycastHit2D raycast;
    protected Vector2 raycastOrigin;
    public Vector2 RaycastOriginOffset = new Vector2(0f, 0f);
    protected Vector2 direction;
    public bool isFacingRight;
    private Transform GuardDialogBox;
    public PlayerManager player;
    public event UnityAction AlertEvent;
    public event UnityAction FreezeAll;

    private void Update()
    {
        // we store our direction based on our orientation
        isFacingRight = transform.localScale.x > 0f;
        // Facing comes from the sign of localScale.x, so a sprite flipped to a negative x scale
        // looks left.
        direction = isFacingRight ? transform.right : -transform.right;

        //we raycast in our direction to see if we encounter something from our TargetLayerMask
        raycastOrigin.x = isFacingRight ? (transform.position.x + RaycastOriginOffset.x) : (transform.position.x - RaycastOriginOffset.x);
        // The 0.6 lifts the origin above the guard's pivot, and the offset's x is mirrored with
        // facing: an offset x of 1 at guard x 5 gives origin x 6 facing right and 4 facing left.
        raycastOrigin.y = transform.position.y + 0.6f + RaycastOriginOffset.y;
        raycast = MMDebug.RayCast(raycastOrigin, direction, seenDistance, TargetLayerMask, Color.yellow, true);

        //if we see the player in our room outside the shadows, we catch them
        if (raycast && player.paused == false && player.currentRoomIndex == guardRoomIndex && player.insideShadow == false)
        {
            // Setting paused at once keeps later frames from scheduling Caught again during the
            // 0.5 second delay.
            player.paused = true;
            Invoke("Caught", 0.5f);
        }
    }

    private void Caught()
    {
        player.Freeze();
        Talk();
        if (FreezeAll != null)
        {
            FreezeAll();
        }
    }

    private void Talk()
    {
        // Destroying any earlier box keeps this guard to a single dialog.
        if (GuardDialogBox != null)
            Destroy(GuardDialogBox.gameObject);
        GuardDialogBox = Instantiate(DialogPrefab);
        GuardDialogBox.position = DialogPosition.position;
        // This relies on the prefab's child order: child 2 is the next button and child 0 holds
        // the text renderer.
        GuardDialogBox.GetChild(2).gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += OnNextButtonClick;
        GuardDialogBox.SetParent(transform.parent);
        EDUTextRenderer textRenderer = GuardDialogBox.transform.GetChild(0).GetComponent<EDUTextRenderer>();
        textRenderer.sentence = TextProvider.getInstance().allText[TextKey.LEVEL1_ENEMY_TEXT];
        textRenderer.reload = true;
    }

    private void OnNextButtonClick(GameObject target, MouseEventType type)
    {
        // Other mouse event types are ignored, so only a click closes the dialog and raises the
        // alert.
        if (type == MouseEventType.CLICK)
        {
            if (GuardDialogBox != null)
                Destroy(GuardDialogBox.gameObject);
            if (AlertEvent != null)
            {
                AlertEvent();
            }
        }
    }
}
