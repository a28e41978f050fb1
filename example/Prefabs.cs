using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The prefabs that code loads by name, where the type it asks for is a base class or a part it fills in.</summary>
public static class Prefabs
{
    static readonly Dictionary<string, Func<GameObject>> table = new Dictionary<string, Func<GameObject>>
    {
    };

    public static GameObject Build(string path)
    {
        Func<GameObject> build;
        return table.TryGetValue(path, out build) ? build() : null;
    }
}
