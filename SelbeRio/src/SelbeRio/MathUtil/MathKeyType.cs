namespace SelbeRio.MathUtil
{
    /// <summary>
    /// MathKeyboard's special keys in the order of its specialKeys array, then the digit keys.
    /// </summary>
    public enum MathKeyType
    {
        DELETE,
        ADD,
        SUB,
        MULTIPLY,
        DIVIDE,
        EQUAL,
        NUMBER
    }
}
