using UnityEngine;

// Builds objects as a scene holds them.
internal static class Scene
{
    internal static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.SetActive(active);
        return child;
    }

    // A template under an inactive holder: not live itself, but Instantiate gives a live clone.
    internal static GameObject Prefab(string name)
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        return Child(holder, name);
    }

    internal static Sprite Square(string name, float width, float height)
    {
        Sprite sprite = Sprite.Create(new Texture2D((int)width, (int)height), new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
