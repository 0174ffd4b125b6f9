/*
 * An integer range, bounds included, that tests whether a value lies inside it.
 */
namespace EduUtils.GameUtil
{
    public class NumberRange
    {
        public enum ComparisonMethod
        {
            EQ
        }

        private readonly int min;
        private readonly int max;

        public NumberRange(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        /// <summary>
        /// EQ: whether min &lt;= value &lt;= max.
        /// </summary>
        public bool verify(int value, ComparisonMethod method)
        {
            // Both bounds count, and EQ is the only method, so it is not read: with min 2 and max
            // 5, the values 2 and 5 pass and 6 fails; if min > max, nothing passes.
            return value >= min && value <= max;
        }
    }
}
