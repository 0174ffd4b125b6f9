// Stand-in for DOTween's DOTweenPath component: a path from the object's position through its waypoints.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();

        public Tween GetTween()
        {
            return new Tweener { path = new[] { transform.position }.Concat(wps).ToArray() };
        }
    }
}
