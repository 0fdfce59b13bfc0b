/*
 * Fades a chapter title's Text out and then deactivates it when a three-second timer runs out. The
 * timer halts while paused, and alpha is only updated outside cutscenes and checkpoints.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChapterTitle : MonoBehaviour {
    private float fade = 3;
    // Use this for initialization
    void Start() {
        SetAlpha(0);
    }

    // Update is called once per frame
    void Update() {
        if (!GameManager.Paused() && fade > 0) {
            fade = Mathf.Max(fade - Time.deltaTime, 0);
        }
		if (!GameManager.InCutscene && !GameManager.CheckpointActive) {
			// Clamped at 1, so only the last second visibly fades; for example, fade 0.4 gives
			// alpha 0.4.
			SetAlpha(Mathf.Min(fade, 1));
			if (fade <= 0) {
				gameObject.SetActive(false);
			}
		}
    }

    private void SetAlpha(float a) {
        Color color = GetComponent<Text>().color;
        GetComponent<Text>().color = new Color(color.r, color.g, color.b, a);
    }
}
