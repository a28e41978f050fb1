/*
 * A SceneItemBase with no behavior of its own, since Start and Update are empty.
 */
using UnityEngine;

public class TriangleItem : SceneItemBase
{
    void Start()
    {
     
    }
    
    
    void Update()
    {
    
	}
}
