/*
 * Returns from the credits to the scene named by Scene as soon as player 0 presses the
 * DialogueSelect button, polled each frame through the Rewired player fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour
{

	public static string DialogueSelect = "Select";
	private float Timer, MaxEndTimer;
	public float ScrollTime = 16f;
	public float EndTimer = 2f;
	public RectTransform rect;
	public AudioSource audioSrc;
	public float EndY;
	private Rewired.Player p;
	public string Scene = "StartScreen";
	public float StartY = -2.5f;
	public float SizeY = 2.5f;

	void Start ()
	{
		Timer = ScrollTime;
		MaxEndTimer = EndTimer;
		p = Rewired.ReInput.players.GetPlayer (0);
	}

	// Update is called once per frame
	void Update ()
	{
		if(p.GetButtonDown(DialogueSelect))
			GameManager.GoToLevel (Scene);
	}
}
