using UnityEngine;

/// <summary>
/// Behaviour comes from BrishBallItem; this class adds none of its own.
/// </summary>
public class BrishBoxItem : BrishBallItem
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
