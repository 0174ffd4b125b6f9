/*
 * Runs a sorting round in which each slot shows a random picture and the player clicks the
 * pictures whose names belong to the active group. Init fills the name groups and randomizes the
 * slots, and SetCurrentGroupID must then pick the group before any slot click or check, since id
 * starts at -1. Slot clicks record correct picks in shared lists. The check button tweens the
 * container away, raises SlotSelected before and after the tween, reports SlotComplete and then
 * deactivates the object. OnEnable slides it back to the origin.
 */
using DG.Tweening;
using EduUtils.Events;
using EduUtils.GameUtil;
using SelbeRio.Visual;
using System.Collections.Generic;
using UnityEngine;

public class ContainerManager : MonoBehaviour
{
    public Transform[] Slots;
    public ObjectSequence TextSequence;
    public Transform CheckButton;

    public float speed;
    public Ease inType, outType;
    public delegate void OnSlotComplete(bool good, bool complete);
    public event OnSlotComplete SlotComplete;
    public delegate void OnSlotSelected(List<int> ItemIndexes, List<string> TargetNames,  bool init);
    public event OnSlotSelected SlotSelected;
    /// <summary>
    /// Either the scene position or its negation, picked at random, so the container may enter from
    /// either side.
    /// </summary>
    [ReadOnly] public Vector3 initPosition;
    private Randomizer slotRandom;
    private List<int> SelectedItems;
    private List<string> ItemsNames;
    /// <summary>
    /// True while the check button is accepted; it is cleared during the exit tween so repeated
    /// clicks cannot start a second exit.
    /// </summary>
    private bool disabled = true;
    public List<List<string>> AllGroups = new List<List<string>>();
    public List<List<string>> AddedItems = new List<List<string>>();
    public List<string> CurrentList = new List<string>();
    public bool canClick = true;
    private int id = -1;
    /// <summary>
    /// Counts correct picks across all groups, because SetCurrentGroupID does not reset it.
    /// </summary>
    private int count = 0;

    // Start is called before the first frame update
    void Start()
    {
        CheckButton.gameObject.AddComponent<MouseEventSystem>().MouseEvent += CheckOnClick;
        Init();
    }

    public void Init()
    {
        // Random.value <= 0.5f gives roughly even odds between the two starting sides.
        initPosition = Random.value <= 0.5f ? transform.position : -transform.position;
        transform.position = initPosition;

        AllGroups.Add(new List<string>() { "brad", "molid", "ienupar", "jneapan", "pin" });
        AllGroups.Add(new List<string>() { "stejar", "artar", "tei" });
        AllGroups.Add(new List<string>() { "stuf", "papura", "nufar", "rachita" });
        AllGroups.Add(new List<string>() { "cactus", "palmier", "baobab", "aloevera" });
        // One added-items list per group, indexed by the same group id as AllGroups.
        AddedItems.Add(new List<string>());
        AddedItems.Add(new List<string>());
        AddedItems.Add(new List<string>());
        AddedItems.Add(new List<string>());
        foreach (Transform slot in Slots)
        {
            foreach(SpriteRenderer rend in slot.GetComponentsInChildren<SpriteRenderer>())
            {
                // Restores the full colour that DispatchSlotClick dims on picked slots.
                rend.color = Color.white;
            }
        }
        RandomizeSlots();
    }

    protected void RandomizeSlots()
    {
        // The picture count is read from the first slot only, so every slot is expected to hold
        // the same sequence.
        int lastPictureIndex = Slots[0].GetComponentInChildren<ObjectSequence>().children.Length - 1;
        slotRandom = new Randomizer(0, lastPictureIndex, false);
        foreach (Transform slot in Slots)
        {
            ObjectSequence[] objs = slot.GetComponentsInChildren<ObjectSequence>();
            int index = slotRandom.getRandom();
            foreach (ObjectSequence obj in objs)
            {
                // Every ObjectSequence in a slot gets the same index, keeping all of that slot's
                // layers on one item.
                obj.setCurrentChildIndex(index);
            }
            slot.gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += DispatchSlotClick;
        }
    }

    public void SetCurrentGroupID(int groupID)
    {
        SelectedItems = new List<int>();
        ItemsNames = new List<string>();
        id = groupID;
        TextSequence.setCurrentChildIndex(id);
    }

    private void DispatchSlotClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && canClick)
        {
            // The picture's child name is the key matched against the group name lists.
            ObjectSequence seq = target.transform.GetChild(0).GetComponent<ObjectSequence>();
            string itemName = seq.CurrentChild.name;
            if (AddedItems[id].Contains(itemName))
                return;
            if (!AllGroups[id].Contains(itemName))
            {
                Debug.Log("BAD!!");
                // A wrong pick only shakes the slot, and nothing is recorded.
                target.transform.DOShakePosition(1, 0.1f, 10);
                return;
            }
            foreach(SpriteRenderer rend in target.GetComponentsInChildren<SpriteRenderer>())
            {
                // Half-grey, half-transparent marks a slot as already picked.
                rend.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
            }
            AddedItems[id].Add(itemName);
            SelectedItems.Add(seq.CurrentChildIndex);
            ItemsNames.Add(seq.CurrentChild.name);
            count++;
        }
    }

    private void CheckOnClick(GameObject target, MouseEventType type)
    {
        if (type == MouseEventType.CLICK && disabled)
        {
            disabled = false;
            canClick = false;
            DisableContainer();
        }
    }

    private void OnEnable()
    {
        // Clicks are re-enabled only once the slide-in finishes.
        transform.DOMove(Vector3.zero, speed).SetEase(inType).OnComplete(() => canClick = true);
    }

    private void DisableContainer()
    {
        if(SlotSelected != null)
        {
            // init is true here, before the exit tween, and false in the tween's completion
            // callback.
            SlotSelected(SelectedItems, ItemsNames, true);
        }
        // The exit side is chosen again at random, so it can differ from the entry side.
        transform.DOMove(Random.value <= 0.5f ? initPosition:-initPosition, speed).SetEase(outType).OnComplete(()=>
        {
            if (SlotSelected != null)
            {
                SlotSelected(SelectedItems, ItemsNames, false);
            }
            if (SlotComplete != null)
            {
                SlotComplete(IsGroupComplete(), IsAllSlotsFound());
            }
            gameObject.SetActive(false);
            disabled = true;
        });
    }

    private bool IsGroupComplete()
    {
        // Example: group 1 holds three names, so the group is complete only after all three have
        // been added.
        foreach(string obj in AllGroups[id])
        {
            if (!AddedItems[id].Contains(obj))
                return false;
        }
        return AddedItems[id].Count == 0 ? false : true;
    }

    private bool IsAllSlotsFound()
    {
        return count >= Slots.Length;
    }
}
