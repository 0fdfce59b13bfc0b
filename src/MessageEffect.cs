/*
 * Shows a line of HUD text and hides it again after DisplayTime seconds. DisplayMessage sets the
 * text and restarts the countdown that Update runs, so a newer message replaces the old one with
 * the full time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner text on the HUD: DisplayMessage shows it for DisplayTime seconds.
/// </summary>
public class MessageEffect : MonoBehaviour {
	public static MessageEffect instance;
	public Text MessageText;
	public float DisplayTime = 3;
	private float timer;

	void Awake() {
		instance = this;
		if (MessageText == null) {
			MessageText = GetComponent<Text>();
		}
		MessageText.enabled = false;
	}

	void Update() {
		if (timer > 0) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				MessageText.enabled = false;
			}
		}
	}

	public void DisplayMessage(string message) {
		Debug.Log(message);
		MessageText.text = message;
		MessageText.enabled = true;
		timer = DisplayTime;
	}
}
