using UnityEngine;

/// <summary>
/// 平衡梁的重量
/// </summary>
public class BalanceWeight : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
