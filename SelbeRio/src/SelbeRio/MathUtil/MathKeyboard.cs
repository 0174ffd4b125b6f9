/*
 * Turns clicks on number and operator key objects into one MathKeyPressed event. Start makes sure
 * each key has a MouseEventSystem and subscribes to its mouse events. A click is decoded by
 * finding the clicked object in numberKeys or specialKeys, so a key's meaning comes only from its
 * array position. Number keys report their index as the value; special keys report -1.
 */
#nullable disable warnings

using UnityEngine;
using EduUtils.Events;
using SelbeRio.Visual;
using DG.Tweening;
using SelbeRio.Common;

namespace SelbeRio.MathUtil
{
    public class MathKeyboard : MonoBehaviour
    {
        public delegate void MathKeyDelegate(MathKeyType keyType, int keyValue, GameObject key);
        public event MathKeyDelegate MathKeyPressed;

        public GameObject[] numberKeys;
        public GameObject AddKey;
        public GameObject SubKey;
        public GameObject MultiplyKey;
        public GameObject DivideKey;
        public GameObject DeleteKey;
        public GameObject EqualKey;

        GameObject[] specialKeys;

        void Start()
        {
            // This order defines the MathKeyType each special key reports, because SpecialKeyClick
            // casts the array index to the enum; unassigned keys stay null, are skipped below, but
            // keep their slot.
            specialKeys = new GameObject[] { DeleteKey, AddKey, SubKey, MultiplyKey, DivideKey, EqualKey };

            foreach (GameObject key in specialKeys)
            {
                if (key != null)
                {
                    MouseEventSystem mouseEventSystem = key.GetOrAddComponent<MouseEventSystem>();

                    mouseEventSystem.MouseEvent += SpecialKeyClick;
                }
            }

            // Entries are not null-checked here, so each slot in numberKeys needs an assigned key.
            foreach (GameObject number in numberKeys)
            {
                MouseEventSystem mouseEventSystem = number.GetOrAddComponent<MouseEventSystem>();

                mouseEventSystem.MouseEvent += doNumberClick;
            }
        }

        void doNumberClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                // The array index is the digit value, so numberKeys[0] has to be the 0 key for
                // typed digits to match.
                int value = System.Array.IndexOf(numberKeys, target);
                if (MathKeyPressed != null)
                {
                    MathKeyPressed(MathKeyType.NUMBER, value, target);
                }
            }
        }

        void SpecialKeyClick(GameObject target, MouseEventType type)
        {
            if (type == MouseEventType.CLICK)
            {
                // An object missing from specialKeys gives IndexOf -1, which is cast as it is.
                MathKeyType key = (MathKeyType)System.Array.IndexOf(specialKeys, target);
                if (MathKeyPressed != null)
                {
                    MathKeyPressed(key, -1, target);
                }
            }
        }

    }
}
