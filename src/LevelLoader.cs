using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the LoadingScreen scene and loads the level GameManager asked for: by name if one is set, else by build index.
/// </summary>
public class LevelLoader : MonoBehaviour {
	void Start() {
		if (!string.IsNullOrEmpty(GameManager.LevelToLoadString)) {
			Debug.Log("Loading " + GameManager.LevelToLoadString);
			SceneManager.LoadScene(GameManager.LevelToLoadString);
		} else {
			Debug.Log("Loading " + GameManager.LevelToLoadInt);
			SceneManager.LoadScene(GameManager.LevelToLoadInt);
		}
	}
}
