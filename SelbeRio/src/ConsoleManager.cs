/*
 * Opens a door when a matching card is presented. Start records the door's rest position and takes
 * the sequence's current child index as the card this console accepts. CheckCard opens the door if
 * that index is in the given list, and ResetDoor undoes the opening.
 */
using System.Collections.Generic;
using DG.Tweening;
using EduUtils;
using SelbeRio.Visual;
using UnityEngine;

public class ConsoleManager : ObjectSequence
{
    public Transform Door;
    public float openIndex;

    [ReadOnly] public int consoleCardIndex;

    [ReadOnly] public bool isOpen;

    protected bool isValidCard;
    private Vector3 startPosition;

    // Start is called before the first frame update
    void Start()
    {
        startPosition = Door.transform.localPosition;
        // Read once, so later changes to CurrentChildIndex do not affect the accepted card.
        consoleCardIndex = CurrentChildIndex;
    }

    public void CheckCard(List<int> AllCardsList, PlatformCharacterManager Player)
    {
        isValidCard = AllCardsList.Contains(consoleCardIndex);
        if (isValidCard)
        {
            OpenDoor(Player);
        }
    }

    protected void OpenDoor(PlatformCharacterManager player)
    {
        isOpen = true;
        // The door slides to local Y openIndex over one second and blocks until its collider is
        // disabled at the end.
        Door.DOLocalMoveY(openIndex, 1).OnComplete(() =>
        {
            Door.GetComponent<BoxCollider2D>().enabled = false;
        });
    }

    public void ResetDoor()
    {
        // Killing the tween first means its OnComplete does not later disable the collider again.
        Door.DOKill();
        Door.GetComponent<BoxCollider2D>().enabled = true;
        isOpen = false;
        Door.localPosition = startPosition;
    }
}
