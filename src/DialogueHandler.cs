/*
 * Drives the dialogue box and is reachable as a lazily found singleton. StartDialogue or SetText
 * loads a node or string, and Update then reveals CurrentText one character per frame with a blip
 * sound every fifth character. In CHOICE mode it instead lists the node's choices, with the entry
 * at Index wrapped in dashes. The same typewriter runs during cutscenes, where DoneTyping marks
 * full reveal. GameManager.InDialogue, InShop and InCutscene pick the branch, and the UI root is
 * hidden when neither dialogue nor cutscene is active.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Rewired;

public class DialogueHandler : MonoBehaviour {


    public string DialogueSelect = "Select";
    public string DialogueUp = "DialogueUp";
    public string DialogueDown = "DialogueDown";
    public NPC CurrentDialogue;
    private DialogueNode CurrentNode;
    public int Index;
    public float DialogueProgress;
    public string CurrentText;
    public String CurrentName;
    public DialogueMode CurrentType;
    public string CurrentChoice;
    public string[] Choices;
    public int ChoiceIndex;
    public bool DoneTyping;
    public GameObject UI;
    public Text NameBox;
    public Text DialogueBox;
    public Image PortraitBox;
    public Text BossName;
    public GameObject PauseMenuObject;
    public Rect dialogueBoxProportions;
    public bool inShop;
    public AudioClip Blip;

    /// <summary>
    /// Found on first access and cached; if no DialogueHandler exists in the scene it stays null
    /// and the search repeats on each access.
    /// </summary>
    private static DialogueHandler _instance;
    public static DialogueHandler Instance{
        get {
            if(_instance == null) {
                _instance = FindObjectOfType<DialogueHandler>();
            }
            return _instance;
        }
    }
    public AudioSource source;
    public AudioClip blip;	
    /// <summary>
    /// Frames left before the next blip. It is reset to 4 after each blip, so with one character
    /// per frame the sound plays on characters 1, 6, 11 and so on.
    /// </summary>
    public int blipTimer;
    // Use this for initialization
    void Start() {
        if (Player.instance != null) {
            source = Player.instance.gameObject.GetComponent<AudioSource>();
        }
        // Loaded from Resources at start, so it replaces whatever clip the blip field held before.
        blip = Resources.Load("DialogueBlip") as AudioClip;
    }

    // Update is called once per frame
    void Update() {        
        if (GameManager.InDialogue && !GameManager.InShop) {
            if (UI != null) {
                UI.SetActive(true);
            }
            String text = string.Empty;
                switch (CurrentType) {
                    case DialogueMode.TEXT:
                    NameBox.text = CurrentName;
                    NameBox.enabled = true;
                    // DialogueProgress counts revealed characters and grows by one per frame
                    // regardless of frame time, so a 40-character line takes 40 frames.
                    if (DialogueProgress < CurrentText.Length) {
                        DialogueProgress++;

						if (blipTimer <= 0) {
							blipTimer = 4;
							// The sound only plays while the UI root is shown.
							if (UI.activeSelf) {
								source.PlayOneShot(blip);
							}
                            }else {
                            blipTimer--;
                        }
                        }

                        // The length equals the progress, which the check above keeps at or below
                        // CurrentText.Length.
                        text = CurrentText.Substring(0, (int)DialogueProgress);
                        DialogueBox.text = text;
                        break;
                case DialogueMode.CHOICE:
                    List<DialogueChoice> choices = CurrentNode.GetChoiceList();                   
                    NameBox.text = CurrentNode.Name;
                    NameBox.text = "Choice";
                    NameBox.enabled = true;
                    for (int i = 0; i < choices.Count; i++) {
                        // Marks the entry at Index; for example, Index 1 of Yes and No renders
                        // "Yes" then "--No--".
                        if (i == Index) {
                            text += "--";
                        }
                        text += choices[i].text;
                        if (i == Index) {
                            text += "--";
                        }
                        text += "\n";
                    }
                    DialogueBox.text = text;
                    break;
                default:
                    break;
            }
        }else if (GameManager.InCutscene) {
			String text = string.Empty;
			if (DialogueProgress < CurrentText.Length) {
				DialogueProgress++;
				if (blipTimer <= 0) {
					blipTimer = 4;
					if (UI.activeSelf) {
						source.PlayOneShot(blip);
					}
				} else {
					blipTimer--;
				}
            }else {
                // Only this cutscene branch sets DoneTyping; the TEXT dialogue branch leaves it as
                // SetText left it.
                DoneTyping = true;
            }


			text = CurrentText.Substring(0, (int)DialogueProgress);
            if(DialogueBox != null) {
                DialogueBox.text = text;
			}
        }else {
			if (UI != null) {
				UI.SetActive(false);
			}
		}
    }
    public void Exit() {

    }
    /// <summary>
    /// While text is still typing, the first call jumps to the full text and returns false; a later
    /// call returns true so the caller can advance.
    /// </summary>
    public bool MoveOn() {
        if(DialogueProgress < CurrentText.Length) {
            DialogueProgress = CurrentText.Length;
            return false;
        }
        return true;
    }
    /// <summary>
    /// Steps through the node's Text lines; past the last line it follows the node's first Next
    /// link.
    /// </summary>
    private void NextText() {
        Index++;
        DialogueProgress = 0;
        if (Index >= CurrentNode.Text.Count) {
            GotoNode(CurrentNode.Next[0].next);
        }
    }
    private void GotoNode(int nextNode) {
        // A link of -1 or a missing NPC ends the dialogue instead of loading a node.
        if (nextNode == -1 || CurrentDialogue==null) {            
            GameManager.InDialogue = false;
            return;
        }
        CurrentNode = CurrentDialogue.GetDialogue(nextNode);
        Index = 0;
        DialogueProgress = 0;
    }
    public void SetText(string text) {
        CurrentText = text;
        CurrentType = DialogueMode.TEXT;
        DoneTyping = false;
        DialogueProgress = 0;
    }
    /// <summary>
    /// Starts at node 0 of the NPC but leaves CurrentText, CurrentName and CurrentType unchanged.
    /// </summary>
    private void StartDialogue(NPC dialogue) {
        GameManager.InDialogue = true;
        CurrentDialogue = dialogue;
        CurrentNode = CurrentDialogue.GetDialogue(0);
        Index = 0;
        DialogueProgress = 0;
    }
    /// <summary>
    /// Shows only the node's first Text line, and CurrentType is not changed, so the typewriter
    /// only runs if it is already TEXT.
    /// </summary>
    public void StartDialogue(DialogueNode node) {
        GameManager.InDialogue = true;
        Debug.Log("InDialogue");
        CurrentNode = node;
        CurrentName = node.Name;
        CurrentText = node.Text[0];
        Index = 0;
        DialogueProgress = 0;
    }
    public void OpenPauseMenu() {
        
    }
    public void SetNode(DialogueNode node) {
        CurrentNode = node;
    }
}
