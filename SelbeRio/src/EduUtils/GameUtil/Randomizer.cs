using System;

namespace EduUtils.GameUtil
{
    /// <summary>
    /// Draws numbers from min..max (inclusive) or from an array's indices by its randomRule. With autoReset a rule
    /// that has no numbers left starts over at the next draw; without it such a draw throws.
    /// </summary>
    public class Randomizer
    {
        public RandomizerRule randomRule;
        private readonly bool autoReset;

        public Randomizer(int min, int max, bool autoReset = true) : this(new RandomizerRules.NoRepeat(), min, max, autoReset)
        {
        }

        public Randomizer(Array items, bool autoReset = true) : this(0, items.Length - 1, autoReset)
        {
        }

        private Randomizer(RandomizerRule rule, int min, int max, bool autoReset)
        {
            randomRule = rule;
            this.autoReset = autoReset;
            rule.Init(min, max);
        }

        public static Randomizer CreateRandomizer<TRule>(int min, int max, bool autoReset = true) where TRule : RandomizerRule, new()
        {
            return new Randomizer(new TRule(), min, max, autoReset);
        }

        public static Randomizer CreateRandomizer<TRule>(Array items, bool autoReset = true) where TRule : RandomizerRule, new()
        {
            return CreateRandomizer<TRule>(0, items.Length - 1, autoReset);
        }

        public int getRandom()
        {
            return getRandom(autoReset);
        }

        public int getRandom(bool autoReset)
        {
            if (autoReset && randomRule.getNumbersLeft() == 0) randomRule.Reset();
            return randomRule.Next();
        }
    }
}
