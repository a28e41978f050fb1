using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Each scene's root objects, as the game's code looks them up.</summary>
public static class Scenes
{
    static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
    {
        { "Login", () => { } },
    };

    public static void Build(string scene)
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        Action build;
        if (table.TryGetValue(scene, out build)) build();
    }
}
