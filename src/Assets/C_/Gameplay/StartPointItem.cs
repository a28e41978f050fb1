/*
 * A SceneItemBase subclass whose empty Start and Update add no behaviour of their own.
 */
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

public class StartPointItem : SceneItemBase
{

	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
