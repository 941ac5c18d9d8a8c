// Sprites by Resources path: one sprite, or every sprite in a folder.
using UnityEngine;

public static class SpriteResourceManager
{
    public static Sprite GetSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static Sprite[] GetSprites(string folder)
    {
        return Resources.LoadAll<Sprite>(folder.TrimEnd('/'));
    }
}
