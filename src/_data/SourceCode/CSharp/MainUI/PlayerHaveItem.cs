/*
 * MonoBehaviour that only holds a KeyItem reference in haveItem.
 */
using UnityEngine;

public class PlayerHaveItem : MonoBehaviour
{
    public KeyItem haveItem;

    private void Start()
    {
    }

    private void Update()
    {
    }
}
