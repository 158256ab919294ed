/*
 * Opening a scene with no object named "GameController" sets static flags so GameController starts
 * debugScene, then loads "MainScene". Start hides this object's own renderer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class __DebugSceneExecuter : MonoBehaviour {

	public GameController.GameScene debugScene;

	void Awake() {
		if(GameObject.Find("GameController") == null) {
			GameController.debugExecScene = true;
			GameController.debugStartScene = debugScene;
			SceneManager.LoadScene("MainScene");
		}
	}

	// Use this for initialization
	void Start () {
		Renderer r = this.GetComponent<Renderer>();
		if(r != null) {
			r.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
