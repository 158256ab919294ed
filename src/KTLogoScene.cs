/*
 * Shows the logo scene while loading happens in the background. It first loads the resource scene
 * additively, then loads the main scene with activation held back until loading nears completion.
 * The logo stays on screen for at least two seconds from the start of the coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class KTLogoScene : MonoBehaviour {
    void Awake() {
        GameController.isLoadResourceManager = true;
        StartCoroutine(LoadMainScene());
    }

    void Update() {
        
    }

    IEnumerator LoadMainScene() {
        float fNowTime = Time.time;

        AsyncOperation asyncMainScene          = null;
        AsyncOperation asyncMainSceneResources = null;

        asyncMainSceneResources = SceneManager.LoadSceneAsync("MainSceneResources", LoadSceneMode.Additive);
        yield return asyncMainSceneResources;

        asyncMainScene = SceneManager.LoadSceneAsync("MainScene");
        // With activation disabled, Unity holds progress at 0.9 until activation is allowed, so
        // the loop below waits for exactly that point.
        asyncMainScene.allowSceneActivation = false;

        while( asyncMainScene.progress < 0.9f ) {
            yield return null;
        }


		// Measures from the coroutine's start. If loading took 1.3 s, the wait is 0.7 s; if it
		// took 2 s or more, there is no wait.
		float fWaitTime = 2.0f - ( Time.time - fNowTime );	//２秒待つ
		if( fWaitTime > 0 ) {
			yield return StartCoroutine( GameFuncs.WaitForSeconds( fWaitTime ) );
		}
        asyncMainScene.allowSceneActivation = true;
    }
}
