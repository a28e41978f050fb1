/*
 * Loading screen that, on Start, clears windows for the target scene named in
 * GameCenter.asyLoadSceneName. It then loads that scene asynchronously while Update copies the
 * load progress into the slider.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UILoaingScene : MonoBehaviour
{
    public Slider sliderLoading;
    AsyncOperation asy;
	// Use this for initialization
	void Start ()
    {
	    if(GameCenter.Instance.asyLoadSceneName == "EditScene")
        {
            HWindowManager.Instance.ClearAllWindow("EditScene");
	        // Going into the editor also hides the persistent "MainUI" object when it exists.
	        if (GameCenter.Instance.HasDontDestoryObject("MainUI")) GameCenter.Instance.dontDestoryObject["MainUI"].SetActive(false);
        }
        else if(GameCenter.Instance.asyLoadSceneName == "Main")
        {
            if(GameCenter.Instance.HasDontDestoryObject("MainUI"))
                HWindowManager.Instance.ClearAllWindow("EditScene");
        }
        StartCoroutine(AsyncLoad());
    }

    IEnumerator AsyncLoad()
    {
        asy = null;
        asy = SceneManager.LoadSceneAsync(GameCenter.Instance.asyLoadSceneName);
        yield return asy;
    }
	// Update is called once per frame
	void Update ()
    {
        // AsyncOperation.progress runs from 0 to 1.
        sliderLoading.value = asy.progress;
	}
}
