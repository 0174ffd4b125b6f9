using UnityEngine;

namespace SelbeRio.Visual
{
    public static class Geom
    {
        /// <summary>
        /// Sets obj's body velocity so that it goes from `from` to `to` in distance / speed seconds, gravity included
        /// (stepped as the physics does: velocity first, then position).
        /// </summary>
        public static void launchObj(GameObject obj, Vector3 from, Vector3 to, float speed)
        {
            Rigidbody2D body = obj.GetComponent<Rigidbody2D>();
            float time = Vector3.Distance(from, to) / speed;
            Vector2 gravity = body.bodyType == RigidbodyType2D.Dynamic ? Physics2D.gravity * body.gravityScale : Vector2.zero;
            body.velocity = (Vector2)(to - from) / time - gravity * ((time + Time.fixedDeltaTime) / 2f);
        }
    }
}
