/*
 * Kills any object tagged Player while it stays in contact with the item's collider, by calling
 * PlayerDead on that object's CharacterBase.
 */
using UnityEngine;

public class ThornbushItem : SceneItemBase 
{
    public SceneItemCollider Collider;
	void Start () 
    {
        Collider.SetCollisonStayEvent(OnCollisonItem);
	}
	
	
	void Update () 
    {
		
	}

    /// <summary>
    /// 碰撞
    /// </summary>
    /// <param name="palyer"></param>
    void OnCollisonItem(GameObject palyer)
    {
        if (palyer.CompareTag("Player"))
        {
            palyer.GetComponent<CharacterBase>().PlayerDead();
        }
    }
}
