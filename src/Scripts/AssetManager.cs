/*
 * Loads assets from Resources. A non-empty path is used as the Resources path; otherwise the name
 * is. Sprites inside a multi-sprite asset are picked by name from everything loaded at the path.
 */
using UnityEngine;

/// <summary>
/// 资源加载：有路径按路径加载，否则按名字，都从 Resources 加载
/// </summary>
public class AssetManager
{
    private static AssetManager instance;

    public static AssetManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AssetManager();
            }
            return instance;
        }
    }

    T Load<T>(string name, string path) where T : Object
    {
        return Resources.Load<T>(string.IsNullOrEmpty(path) ? name : path);
    }

    public Sprite LoadSprite(string name, string path)
    {
        return Load<Sprite>(name, path);
    }

    /// <summary>
    /// 图集中的图片
    /// </summary>
    public Sprite LoadMultiplySprite(string name, string path)
    {
        // With a path, this loads every sprite at that path and returns the first whose name
        // matches, or null. Without a path, the name itself is loaded as a single sprite.
        return string.IsNullOrEmpty(path) ? Load<Sprite>(name, path) : System.Array.Find(Resources.LoadAll<Sprite>(path), s => s.name == name);
    }

    public GameObject LoadGameObject(string name, string path = "")
    {
        return Load<GameObject>(name, path);
    }

    public AudioClip LoadAudioClip(string name, string path = "")
    {
        return Load<AudioClip>(name, path);
    }

    public string LoadText(string name)
    {
        // This needs the TextAsset to exist. Resources.Load gives null for a missing asset, so
        // `.text` would throw.
        return Load<TextAsset>(name, string.Empty).text;
    }
}
