/*
 * Resets timeScale to 1, starts an asynchronous load of the Game scene in a coroutine, and copies
 * its progress, clamped to 0–1, into the loading bar's fill each frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Loading : MonoBehaviour {
    
    private AsyncOperation asyncOp;
    public Image loadingBar;

    void Start() {
        Time.timeScale = 1;
        StartCoroutine(LoadGame());
    }
    void Update() {
        if (asyncOp != null) {
            loadingBar.fillAmount = Mathf.Clamp01(asyncOp.progress);
        }
    }

    IEnumerator LoadGame() {
        asyncOp = Application.LoadLevelAsync("Game");
        asyncOp.allowSceneActivation = true;
        yield return asyncOp;
    }
}
