using UnityEngine;

/// <summary>
/// 平衡木左右托盘
/// </summary>
public class BalanceTray : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
