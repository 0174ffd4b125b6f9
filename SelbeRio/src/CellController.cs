/*
 * Holds one cell's state (neighbour cells, a nearby-bomb count, a lock flag and a type) plus
 * sequences whose child index picks what the cell shows.
 */
using UnityEngine;
using SelbeRio.Visual;

public class CellController : MonoBehaviour
{
    public ObjectSequence cadruSequence;
    public ObjectSequence cadruInsideSequence;
    public ObjectSequence cifreSeqeunce;
    public ObjectSequence enemySequence;

    public GameObject catuseFlag;

    public CellController[] neighbours;
    public int bombsNear;

    public bool isLock;

    public CellType cellType = CellType.EMPTY;

    public enum CellType
    {
        BOMB,
        NUMBER,
        EMPTY,
        SHOW
    }

    /// <summary>
    /// Marks the cell as a bomb whatever its earlier type, showing inside child 1 and the enemy
    /// child chosen by index.
    /// </summary>
    public void PutBomb(int index)
    {
        cadruInsideSequence.setCurrentChildIndex(1);
        enemySequence.setCurrentChildIndex(index);
        cellType = CellType.BOMB;
    }
}
