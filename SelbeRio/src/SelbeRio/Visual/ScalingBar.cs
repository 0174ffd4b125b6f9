using System;
using UnityEngine;

namespace SelbeRio.Visual
{
    /// <summary>
    /// A bar whose fill is scaled along x by precentage (kept within 0-100).
    /// </summary>
    public class ScalingBar : MonoBehaviour
    {
        public Transform fill;

        [SerializeField]
        private float current = 100f;

        public float precentage
        {
            get { return current; }
            set
            {
                current = Math.Clamp(value, 0f, 100f);
                fill.localScale = new Vector3(current / 100f, fill.localScale.y, fill.localScale.z);
            }
        }
    }
}
