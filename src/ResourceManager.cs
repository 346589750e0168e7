/*
 * Finds sprites by Resources path and sprite name, caching each hit in a static dictionary keyed
 * by path plus name. Start resets the cache to empty, and FindSprite creates it if null, so
 * lookups also work before Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceManager : SingletonSpawningMonoBehaviour<ResourceManager>
{
    static Dictionary<string, Sprite> _spriteCache;

    void Start()
    {
        InitSpriteCache();
    }

    public static Sprite FindSprite(string fileName, string spriteName)
    {
        Sprite retSprite;
        // The key uses the arguments as given, so a different letter case misses the cache even
        // though the scan below ignores case.
        if (_spriteCache != null && _spriteCache.TryGetValue(fileName + spriteName, out retSprite))
        {
            return retSprite;
        }

        var sprites = LoadAll<Object>(fileName);
        for (int i = 0; i < sprites.Length; ++i)
        {
            if (sprites[i].name.ToLower() == spriteName.ToLower() && sprites[i] is Sprite)
            {
                retSprite = sprites[i] as Sprite;
                if (_spriteCache == null)
                    _spriteCache = new Dictionary<string, Sprite>();
                _spriteCache.Add(fileName + spriteName, retSprite);
                return retSprite;
            }
        }

        // Misses are not cached, so each failed lookup reloads everything under fileName.
        return null;
    }

    static void InitSpriteCache()
    {
        _spriteCache = new Dictionary<string, Sprite>();
    }

    public static T[] LoadAll<T>(string path) where T : UnityEngine.Object
    {
        return Resources.LoadAll<T>(path);
    }

    public static T Load<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }
}
