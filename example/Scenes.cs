using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Each scene's root objects, as the game's code looks them up.</summary>
public static class Scenes
{
    static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
    {
    };

    public static void Build(string scene)
    {
        Action build;
        if (table.TryGetValue(scene, out build)) build();
    }
}
