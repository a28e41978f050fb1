/*
 * Character that adds nothing to CharacterBase; its Start and Update are empty.
 */
using UnityEngine;

public class CharacterStick : CharacterBase
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
