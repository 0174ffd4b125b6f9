using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Linq
{
    public static class TransformExtensions
    {
        /// <summary>
        /// The children's objects as a list, so they can be destroyed while iterating.
        /// </summary>
        public static List<GameObject> GetChildrenAsGameObjects(this Transform transform)
        {
            var children = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i).gameObject);
            }
            return children;
        }
    }
}
