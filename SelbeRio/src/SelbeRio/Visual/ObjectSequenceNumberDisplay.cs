using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// Shows a number with one ObjectSequence per digit (children 0-9), the most significant digit first.
    /// </summary>
    public class ObjectSequenceNumberDisplay : MonoBehaviour
    {
        public ObjectSequence[] digits;
        public int currentNumber;

        public void setNumber(int number)
        {
            currentNumber = number;
            for (int i = digits.Length - 1; i >= 0; i--)
            {
                digits[i].setCurrentChildIndex(number % 10);
                number /= 10;
            }
        }
    }
}
