using UnityEngine;
//死亡点
public class DeadDot : MonoBehaviour
{
    public SceneItemCollider ItemCollider;
    // Use this for initialization
    void Start()
    {
        ItemCollider.SetTriggerEnterEvent((g)=>
        {
            // Only objects tagged Player are killed; any other collider entering the trigger is
            // ignored.
            if (g.CompareTag("Player"))
            {
                g.GetComponent<CharacterBase>().PlayerDead();
            }
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
}
