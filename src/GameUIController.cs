/*
 * Serves as the HUD controller exposed through the static instance. Each frame it reads the first
 * Rewired player's Pause and Inventory buttons to toggle the pause menu and inventory panel,
 * setting GameManager.InMenu and freezing or restoring the time scale. SetHoverText shows a prompt
 * that LateUpdate hides once its frame countdown ends. DisplayDialogue records a node and can
 * pause time, and tutorial text opens as a menu that CloseTutorialText clears.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class GameUIController : MonoBehaviour {
	public Character player;
	//Prompt stuff
	Rewired.Player p;
	int textIndex;
	int textProgress;
	string currentPrompt;
	public Text PromptBox;
	public RectTransform DialogueBox;
	public Text DialogueName;
	public Text DialogueText;
	public Text DialoguePrompt;
	public RectTransform PortraitBox;
	public Transform HoverTarget;
	public Transform LockTarget;
	public GameObject PauseMenuObject;
	public GameObject InventoryPanelObject;
	//Hover text stuff
	public int HoverTextTimer;
	public static GameUIController instance;
    public int DialogueState;
	float DialogueProgressTimer;
	public AudioClip DialogueBlip;
	public AudioClip DialogueStartSound;
	public AudioClip PortraitSound;
	public bool ControlHoverTargets;
	public Transform HoverTargetPrefab;
	public Transform TutorialBox;
	public Text TutorialText;
    [Header("Buttons")]
    public string InventoryButton = "Inventory";
    public string PauseButton = "Pause";


	DialogueNode currentDialogue = new DialogueNode(DialogueType.TEXT,"Alicia","Hello, testing testing");
    public float DialogueBoxOpenTime = 0.5f;
	// Use this for initialization
	void Awake () {
		// Set in Awake so other scripts' Start methods, such as InventoryScreen registering its
		// panel, can already reach it.
		instance = this;
		GetComponent<Canvas>().enabled = true;
        p = ReInput.players.GetPlayer(0);
    }

    // Use this for initialization
    void Start () {
		if (Player.instance != null) {
			player = Player.instance.GetComponent<Character>();
		}
    }
	
	public void SetHoverText(string text) {
        PromptBox.enabled = true;
        PromptBox.text = text;
        // Counts down in LateUpdate, so the prompt is hidden on the third LateUpdate after the
        // last call unless it is refreshed.
        HoverTextTimer = 2;
    }
    // Update is called once per frame
    void Update () {
		UpdateDialogue();


        if (p.GetButtonDown(PauseButton)) {
            // Pause only opens a menu when none is open. While a menu is up it only closes the
            // pause menu, so pressing Pause in the inventory or a tutorial does nothing.
            if (!GameManager.InMenu) {
                OpenPauseMenu();
                Camera.main.SendMessage("TurnOffFreezeTime");
            } else if (PauseMenuObject.activeSelf) {
                PauseMenuObject.SetActive(false);
                GameManager.InMenu = false;
                Time.timeScale = 1;
                // Resumes the camera music that OpenPauseMenu paused.
                Camera.main.GetComponent<AudioSource>().UnPause();
            }
        }
        // Opened and closed only here, so one press is read once (InventoryScreen is a child).
        if (p.GetButtonDown(InventoryButton)) {
            if (!GameManager.InMenu) {
                OpenInventory();
            } else if (InventoryPanelObject != null && InventoryPanelObject.activeSelf) {
                InventoryPanelObject.SetActive(false);
                GameManager.InMenu = false;
                Time.timeScale = 1;
            }
        }
    }
    void LateUpdate() {
        if (HoverTextTimer <= 0) {
            PromptBox.enabled = false;
        } else HoverTextTimer--;
    }
	public void OpenPauseMenu() {
		PauseMenuObject.SetActive(true);
		Camera.main.GetComponent<AudioSource>().Pause();
		Time.timeScale = 0;
		GameManager.InMenu = true;
	}
    public void OpenInventory() {
        if (InventoryPanelObject != null) {
            InventoryPanelObject.SetActive(true);
            Time.timeScale = 0;
            GameManager.InMenu = true;
        }
    }
	public void DisplayDialogue(DialogueNode dialogue) {
		currentDialogue = dialogue;
		// DialogueState 1 marks a displayed dialogue, and time only stops when the node asks to
		// pause.
		DialogueState = 1;
		textIndex = 0;
		textProgress = 0;
		DialogueProgressTimer = 0;
        if (dialogue.Pause) {
            Time.timeScale = 0;
            GameManager.InDialogue = true;
        }
	}
	public void UpdateDialogue() {
		
	}
	public void DisplayInteractPrompt(string prompt) {
	}
    public void DisplayTutorialText(string text) {
        TutorialBox.gameObject.SetActive(true);
        // Counts as a menu, so Pause and Inventory presses are ignored until CloseTutorialText.
        // The time scale is not changed.
        GameManager.InMenu = true;
        TutorialText.text = text;
    }
    public void CloseTutorialText() {
        GameManager.InMenu = false;
        TutorialBox.gameObject.SetActive(false);
    }
}
