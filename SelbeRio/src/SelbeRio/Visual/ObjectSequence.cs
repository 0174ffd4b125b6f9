/*
 * Collects the object's direct children on Awake and keeps only the child at the current index
 * active; setCurrentChildIndex switches it.
 */
using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Shows one of its children at a time.
    /// </summary>
    public class ObjectSequence : MonoBehaviour
    {
        public GameObject[] children;

        [SerializeField]
        private int currentChildIndex;

        public int CurrentChildIndex => currentChildIndex;

        public GameObject CurrentChild => children[currentChildIndex];

        private void Awake()
        {
            // Replaces any children set in the inspector.
            children = new GameObject[transform.childCount];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = transform.GetChild(i).gameObject;
            }
            // Applies the serialized start index; an index out of range leaves every child
            // inactive and makes CurrentChild throw.
            setCurrentChildIndex(currentChildIndex);
        }

        public void setCurrentChildIndex(int index)
        {
            currentChildIndex = index;
            for (int i = 0; i < children.Length; i++)
            {
                children[i].SetActive(i == index);
            }
        }
    }
}
