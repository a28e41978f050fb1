/*
 * Relays 2D physics contacts between this object and objects tagged Player to subscribers through
 * four events (collision enter and exit, trigger enter and exit), each passing the Player's
 * GameObject.
 */
using UnityEngine;

public class ItemCollider : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public delegate void OnColliderExit(GameObject obj);
    public event OnColliderExit onColliderExit;

    public delegate void OnItemColliderEnter(GameObject obj);
    public event OnItemColliderEnter onColliderEnter;

    public delegate void OnItemTriggerEnter(GameObject obj);
    public event OnItemTriggerEnter onItemTriggerEnter;

    public delegate void OnItemTriggerExit(GameObject obj);
    public event OnItemTriggerExit onItemTriggerExit;

    private void OnCollisionEnter2D(Collision2D col)
    {
        // The null check skips the call when nothing is subscribed; contacts with objects not
        // tagged Player raise no event.
        if (onColliderEnter != null && col.gameObject.CompareTag("Player"))
        {
            onColliderEnter(col.gameObject);
        }
    }

    private void OnCollisionExit2D(Collision2D col)
    {
        if (onColliderExit != null && col.gameObject.CompareTag("Player"))
        {
            onColliderExit(col.gameObject);
        }
    }

    /// <summary>
    /// Unity calls the trigger handlers instead of the collision handlers when one of the two
    /// colliders is a trigger.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (onItemTriggerEnter != null && col.gameObject.CompareTag("Player"))
        {
            onItemTriggerEnter(col.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        if (onItemTriggerExit != null && col.gameObject.CompareTag("Player"))
        {
            onItemTriggerExit(col.gameObject);
        }
    }
}
