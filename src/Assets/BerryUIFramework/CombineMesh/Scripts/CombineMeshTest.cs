/*
 * Spins its GameObject one degree around its Y axis every frame, and Load reloads the
 * CombineMeshTest scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CombineMeshTest : MonoBehaviour {

    void Start () {
		
	}
	
	void Update () {
        transform.Rotate(new Vector3(0, 1, 0));
    }

    public void Load()
    {
        SceneManager.LoadScene("CombineMeshTest");
    }
}
