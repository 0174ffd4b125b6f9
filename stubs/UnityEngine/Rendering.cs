// Stand-in for Unity's 2D rendering objects (Texture2D, Sprite, SpriteRenderer, SortingLayer): they hold their
// values and give bounds; nothing is drawn. Sorting layers are listed in the order their names are first used.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        /// <summary>
        /// The width and height are dropped; Unity's texture keeps them.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0f);
            return new Sprite { bounds = new Bounds(center, size) };
        }
    }

    public class Renderer : Component
    {
        private string layerName = "Default";

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public string sortingLayerName
        {
            get { return layerName; }
            set
            {
                layerName = value;
                SortingLayer.Use(value);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;

        public Sprite sprite { get; set; }

        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale(sprite.bounds.size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
                // Rotation is ignored here, while Unity's renderer bounds enclose the rotated
                // sprite.
                return new Bounds(transform.position + Vector3.Scale(sprite.bounds.center, scale), size);
            }
        }
    }

    public struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public int value { get; private set; }

        /// <summary>
        /// Here id equals the layer's position in the list; in Unity id is a separate unique
        /// number.
        /// </summary>
        public int id => value;

        public static SortingLayer[] layers => names.Select((n, i) => new SortingLayer { value = i }).ToArray();

        internal static void Use(string name)
        {
            if (!names.Contains(name)) names.Add(name);
        }
    }
}
