/*
 * Lets the player type a multi-digit number with a MathKeyboard. Each digit is an ObjectSequence
 * whose child index is the digit, with NoValueIndex meaning empty. Number presses fill slots left
 * to right from currentTypingIndex, Delete steps back and empties a slot, and after every change
 * the serialized value field is refreshed from Value and the caret blinker moves to the next slot.
 * Start subscribes to the keyboard and OnDestroy unsubscribes.
 */
#nullable disable warnings

using UnityEngine;
using EduUtils.Events;
using SelbeRio.Visual;

namespace SelbeRio.MathUtil
{
    public class MathNumberTyper : MonoBehaviour
    {
        public MathKeyboard keyboard;
        public bool useBlinkers;
        public Blinker[] carretBlinkers;
        public ObjectSequence[] digits;
        [SerializeField, ReadOnly]
        protected int value;
        public int NoValueIndex = 10;
        public bool canType = true;



        /// <summary>
        /// Reads slots from last to first, skipping empty slots until the first filled one, which
        /// becomes the ones place; each earlier slot is one power of ten higher and empty slots in
        /// between count as 0. E.g. three slots holding 4, 2, empty: i=2 is skipped, i=1 adds 2,
        /// i=0 adds 4*10, giving 42. All slots empty gives 0.
        /// </summary>
        public int Value
        {
            get
            {
                int result = 0;
                int multiply = 0;
                bool started = false;
                for (int i = digits.Length - 1; i >= 0; i--)
                {
                    if (!started)
                    {
                        if (digits[i].CurrentChildIndex == NoValueIndex)
                        {
                            continue;
                        }
                        else
                        {
                            started = true;
                        }
                    }
                    int currentValue = digits[i].CurrentChildIndex == NoValueIndex ? 0 : digits[i].CurrentChildIndex;

                    if (multiply > 0)
                    {
                        result += currentValue * (int)Mathf.Pow(10, multiply);
                    }
                    else
                    {
                        result += currentValue;
                    }
                    multiply++;
                }
                return result;
            }
        }

        public void Clear()
        {
            foreach (ObjectSequence obj in digits)
            {
                obj.setCurrentChildIndex(NoValueIndex);
            }
            currentTypingIndex = 0;
            // Resyncs the inspector-visible field, which becomes 0 here.
            value = Value;
            showCarret();
        }

        // Start is called before the first frame update
        void Start()
        {
            if (keyboard != null)
            {
                // This only logs; operator presses still raise events, and Keyboard_MathKeyPressed
                // ignores them because it handles only NUMBER and DELETE.
                if (keyboard.DivideKey != null || keyboard.AddKey != null || keyboard.SubKey != null || keyboard.MultiplyKey != null)
                {
                    Debug.LogWarning("MathNumberTyper only supports numbers and delete, but the assigned keyboard has other keys, those will be ignored!");
                }
                // showCarret indexes carretBlinkers by typing position, so each digit slot needs
                // its own blinker.
                if (useBlinkers && carretBlinkers.Length != digits.Length)
                {
                    Debug.LogError("The number of digits and blinkers must mach!");
                }

                keyboard.MathKeyPressed += Keyboard_MathKeyPressed;
            }
            showCarret();
        }

        void OnDestroy()
        {
            if (keyboard != null)
            {
                keyboard.MathKeyPressed -= Keyboard_MathKeyPressed;
            }
        }

        /// <summary>
        /// Next slot to fill, from 0 up to digits.Length; at digits.Length every slot is full and
        /// further number presses are dropped.
        /// </summary>
        int currentTypingIndex = 0;
        private void Keyboard_MathKeyPressed(MathKeyType keyType, int keyValue, GameObject key)
        {
            // When typing is disabled, both digits and the caret stay as they are.
            if (!canType)
            {
                return;
            }

            if (keyType == MathKeyType.NUMBER)
            {
                if (currentTypingIndex < digits.Length)
                {
                    digits[currentTypingIndex].setCurrentChildIndex(keyValue);
                    value = Value;
                    currentTypingIndex++;

                    showCarret();
                }
            }
            else if (keyType == MathKeyType.DELETE)
            {
                // At position 0 the index stays 0 and slot 0 is emptied; otherwise the last typed
                // slot is emptied and becomes the next one to fill.
                if (currentTypingIndex > 0)
                {
                    currentTypingIndex--;
                }
                digits[currentTypingIndex].setCurrentChildIndex(NoValueIndex);
                value = Value;

                showCarret();
            }
        }

        void showCarret()
        {
            if (useBlinkers == false)
            {
                return;
            }
            // Turns every caret off, then lights only the one at the typing position; when all
            // slots are full, none blinks.
            foreach (Blinker blinker in carretBlinkers)
            {
                blinker.blink = false;
            }
            if (currentTypingIndex < digits.Length)
            {
                carretBlinkers[currentTypingIndex].blink = true;
            }
        }

    }
}
