/*
 * Builds a scene's objects in code. Build first makes what every scene shares (a camera tagged
 * MainCamera, an EventSystem and the Canvas_Tip window), then runs the builder that the table maps
 * to the scene name. A name missing from the table gets only the shared objects. Tip attaches each
 * of the window's parts through Child.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>Each scene's root objects, as the game's code looks them up.</summary>
public static partial class Scenes
{
    /// <summary>
    /// Main and EditScene run two builders, and the lambdas keep those builders in a fixed order.
    /// </summary>
    static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
    {
        { "Login", Login },
        { "Loading", Loading },
        { "Main", () => { MainScene(); MainWindows(); } },
        { "CombineMeshTest", CombineMeshScene },
        { "EditScene", () => { EditScene(); Play(); } },
    };

    public static void Build(string scene)
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        Tip();
        Action build;
        if (table.TryGetValue(scene, out build)) build();
    }

    /// <summary>Canvas_Tip, the tips window of every scene: toast text, loading mark, and the dialog (title, text, input, button row).</summary>
    static void Tip()
    {
        var tip = new GameObject("Canvas_Tip").AddComponent<UITipsWindow>();
        tip.loadingBG = Child(tip.transform, "loadingBG");
        // The added RectTransform replaces the plain Transform, so text_content_notwindow on the
        // next line is parented under a RectTransform.
        tip.text_parent = Child(tip.transform, "text_parent").AddComponent<RectTransform>();
        tip.text_content_notwindow = Child(tip.text_parent, "text_content_notwindow").AddComponent<Text>();
        tip.panelRoot = Child(tip.transform, "panelRoot");
        tip.text_title = Child(tip.panelRoot.transform, "text_title").AddComponent<Text>();
        tip.text_content = Child(tip.panelRoot.transform, "text_content").AddComponent<Text>();
        tip.input = Child(tip.panelRoot.transform, "input").AddComponent<InputField>();
        tip.content = Child(tip.panelRoot.transform, "content").transform;
    }

    static GameObject Child(Transform parent, string name)
    {
        var go = new GameObject(name);
        // Passing false for worldPositionStays keeps the new object's local position, rotation and
        // scale under its parent, instead of keeping its world values.
        go.transform.SetParent(parent, false);
        return go;
    }
}
