using UnityEngine;

/// <summary>Starts the game at its first scene and runs the typed commands that stand for a player's touches and keys.</summary>
public partial class Host
{
    public const string FirstScene = "Login";

    public void Start()
    {
        PlayerLoop.SceneBuilder = Scenes.Build;
        PlayerLoop.PrefabBuilder = Prefabs.Build;
        PlayerLoop.Start(FirstScene);
        PlayerLoop.Step();
    }

    /// <summary>Runs one command line; gives what it prints, or null for quit.</summary>
    public string Execute(string line)
    {
        return line.Trim() == "quit" ? null : "";
    }
}
