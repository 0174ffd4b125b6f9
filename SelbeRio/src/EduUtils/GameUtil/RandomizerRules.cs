/*
 * Rules that pick integers from min..max. Init stores the bounds and calls the virtual Reset,
 * which subclasses override to rebuild their state. Next draws one number and records it in last.
 * NoRepeat keeps a pool of the numbers not yet drawn and removes each one it draws. SemiRandom
 * draws from the whole range and only avoids the previous number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// How a Randomizer draws from min..max (inclusive).
    /// </summary>
    public abstract class RandomizerRule
    {
        protected int min;
        protected int max;
        protected int last;

        internal void Init(int min, int max)
        {
            this.min = min;
            this.max = max;
            // Reset is virtual, so NoRepeat builds its pool here, after min and max are set.
            Reset();
        }

        public virtual int getNumbersLeft()
        {
            return max - min + 1;
        }

        public virtual void Reset()
        {
            // min - 1 lies outside the range, so SemiRandom's first draw is never taken for a
            // repeat.
            last = min - 1;
        }

        /// <summary>
        /// The last number drawn.
        /// </summary>
        public int getLastBlock()
        {
            return last;
        }

        internal abstract int Next();
    }

    public static class RandomizerRules
    {
        /// <summary>
        /// The default rule: each number once until Reset.
        /// </summary>
        public class NoRepeat : RandomizerRule
        {
            private List<int> left;

            public override int getNumbersLeft()
            {
                return left.Count;
            }

            public override void Reset()
            {
                base.Reset();
                // Builds the pool from the current bounds: min 3 and max 5 give [3, 4, 5].
                left = Enumerable.Range(min, max - min + 1).ToList();
            }

            internal override int Next()
            {
                if (left.Count == 0) throw new InvalidOperationException("No numbers left; Reset first");
                // The integer overload of Random.Range excludes its upper bound, so index always
                // falls inside the pool.
                int index = Random.Range(0, left.Count);
                last = left[index];
                left.RemoveAt(index);
                return last;
            }
        }

        /// <summary>
        /// Draws forever, never the same number twice running.
        /// </summary>
        public class SemiRandom : RandomizerRule
        {
            internal override int Next()
            {
                int number;
                do
                {
                    // The upper bound is max + 1 because the integer overload excludes it.
                    number = Random.Range(min, max + 1);
                }
                while (number == last && max > min);
                last = number;
                return number;
            }
        }
    }
}
