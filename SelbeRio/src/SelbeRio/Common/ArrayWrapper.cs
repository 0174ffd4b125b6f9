using System;

namespace SelbeRio.Common
{
    /// <summary>
    /// Lets JsonUtility read a top-level array written as {"Items":[...]}.
    /// </summary>
    [Serializable]
    public class ArrayWrapper<T>
    {
        public T[] Items;
    }
}
