/*
 * Runs a branching dialogue for an interactive character. The node tree is built from the
 * inspector list, or deserialized from an XML file under the data folder, and the dialogue begins
 * on interaction or on start. While active, Update pauses the game through timeScale and,
 * depending on the node type, advances text lines on the select button, cycles and picks choices
 * with the vertical axis, opens a shop, or ends. Moves between nodes go through GotoNode, which
 * fires the node's trigger, sets its flag, hands any item to the player and shows the first line.
 * EndDialogue restores the time scale and can unlock and load the next level.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public class NPC : InteractiveObject {

	public bool load;
	public string sourceXML;
	public bool ActivateOnStart;
	public DialogueNode[] list = new DialogueNode[0];
	public DialogueTree dialogue;
	private DialogueNode CurrentNode;//store your current node for access in Update
	/// <summary>
	/// This holds the current text line within a node and also the highlighted choice; GotoNode
	/// resets it to 0.
	/// </summary>
	public int Index;
	public bool CurrentlyActive;
	public string NextLevel = string.Empty;
	public bool LevelTransitionOnEnd;
	private Rewired.Player p;
	private bool IsRewired = false;
	public static string DialogueSelect = "Select";
	public static string DialogueAxis="UIVertical";


	public override void Start () {
		if(hoverText == string.Empty)
			hoverText = "Talk";

		dialogue = new DialogueTree(list);
		if(Rewired.ReInput.isReady)
		{
			IsRewired = true;
		}
		if(IsRewired)
		{
			// Dialogue input is read from Rewired player 0.
			p = Rewired.ReInput.players.GetPlayer(0);
		}
		// Loading from XML replaces the tree built from the inspector list, before any dialogue
		// begins on start.
		if(load){//if the NPC is loaded from XML automatically

			XmlSerializer mySerializer = new XmlSerializer(typeof(DialogueTree));
			// The file is opened from a Dialogue folder under Application.dataPath, named by
			// sourceXML.
			Stream myFileStream = new FileStream(Path.Combine(Application.dataPath, "Dialogue/" + sourceXML), FileMode.Open);
			dialogue = (DialogueTree)mySerializer.Deserialize(myFileStream);
			myFileStream.Close();
		}
		if(ActivateOnStart) //If dialogue should pop up on start
		{
			BeginDialogue();
		}

	}
	
	// Update is called once per frame
	public override void Update () {

		if(CurrentlyActive)
		{
			GameManager.InDialogue=true;
			// Time stays frozen on every frame the dialogue is active; EndDialogue sets it back to
			// 1.
			Time.timeScale=0;

			switch(CurrentNode.Type)
			{
				case DialogueType.TEXT:
					DialogueHandler.Instance.CurrentType = DialogueMode.TEXT;
					DialogueHandler.Instance.CurrentName = CurrentNode.Name;
					if(p.GetButtonDown(DialogueSelect))
					{
						// The line only advances when the handler reports it is ready to move on.
						if(DialogueHandler.Instance.MoveOn())
						NextText();
					}
					break;
				case DialogueType.CHOICE:
					List<DialogueChoice> dl = CurrentNode.GetChoiceList();
			        // The negative direction of the axis moves down the list and wraps to the top,
			        // so with 3 choices index 2 goes to 0.
			        if (p.GetNegativeButtonDown(DialogueAxis))
			        {
			        	Index++;
			        	if(Index >= dl.Count)
			        	Index =0;
			        	DialogueHandler.Instance.ChoiceIndex = Index;
			        }
			        // The positive direction moves up and wraps to the bottom, so index 0 goes to
			        // the last choice.
			        if (p.GetButtonDown(DialogueAxis))
			        {
			            Index--;
			        	if(Index < 0)
			        	Index = dl.Count - 1;
			        	DialogueHandler.Instance.ChoiceIndex = Index;
			        }
			        if (p.GetButtonDown(DialogueSelect))
			        {
			            // The chosen entry's next link is followed one level further to reach the
			            // target node ID.
			            GotoNode(dl[Index].next.next);
			        	
			        }
			        DialogueHandler.Instance.Index = Index;
					DialogueHandler.Instance.CurrentType = DialogueMode.CHOICE;
					break;
				case DialogueType.SHOP: //load shop and update index
					// InShop makes sure the shop is created once. The node then moves on at once
					// through the link at Index, which GotoNode left at 0.
					if(!GameManager.InShop)
					{
						Camera.main.SendMessage("CreateShop",Player.instance.gameObject);
						GameManager.InShop = true;
						GotoNode(CurrentNode.Next[Index].next);
					}
					break;
				case DialogueType.END:
					EndDialogue();
					break;
			}
		}
	}

	//gets dialogue node with specific ID
	public DialogueNode GetDialogue(int DialogueID)
	{
		// Subclasses fill in ConstructDialogueTree, and it runs on every lookup.
		ConstructDialogueTree();
		foreach(DialogueNode d in dialogue.Nodes)
		{
			if(d.ID == DialogueID)
			return d;
		}
		// An unknown ID yields a placeholder text node with ID -1 instead of null, so callers
		// always get a node to show.
		return new DialogueNode(DialogueType.TEXT,"error", "I am error. \n Can't find node " + DialogueID,-1);
	}

	public override void OnInteract(Character character)
	{
		base.OnInteract(character);
		BeginDialogue();
	}

	//Call this function to construct your dialogue tree! Not in start because of order of execution issue. Must be called before getting dialogue
	public virtual void ConstructDialogueTree()
	{
		

	}

	public void BeginDialogue()
	{

		GameManager.InDialogue = true;
		CurrentlyActive = true;
		Index = 0;

		// Dialogue starts at the first node in the tree's list, whatever its ID.
		GotoNode(dialogue.Nodes[0].ID);
	}

	private void GotoNode(int nextNode)
	{
		// -1 marks the end of a branch.
		if(nextNode == -1)
		{
			EndDialogue();
			return;
		}
		else
		{	
			CurrentNode = GetDialogue(nextNode);
			DialogueHandler.Instance.SetNode(CurrentNode);
			if(CurrentNode.Trigger != DialogueTriggers.NONE)
				ExecuteTrigger(CurrentNode.Trigger);
			if(CurrentNode.SetFlag != DialogueFlag.NONE)
				GameManager.flags[(int)CurrentNode.SetFlag] = true;

			Index = 0;
			if(CurrentNode.ItemGiven != null){
					GiveItem(CurrentNode.ItemGiven);
			}
			DialogueHandler.Instance.SetText(CurrentNode.Text[Index]);
		}
	}

	private void EndDialogue()
	{
		CurrentlyActive = false;
		GameManager.InDialogue = false;
		Time.timeScale = 1;
		if(LevelTransitionOnEnd)
		{
			GameManager.UnlockLevel();
			GameManager.GoToLevel(NextLevel);
		}
	}

	private void NextText()
	{
		Index++;
		// Past the last line, the first Next link whose condition holds is taken. A link with no
		// flag always matches; otherwise the flag must be set, or clear when InvertFlag is true.
		// If no link matches, the dialogue ends.
		if(Index >= CurrentNode.Text.Count)
		{
				if(CurrentNode.Next.Count == 0)
				{
						EndDialogue();
				}else
				{
					foreach(DialogueNext n in CurrentNode.Next)
					{
						if(n.flag == DialogueFlag.NONE ) //no flag
						{
							GotoNode(n.next);
							return;
						}
						else
						{

							if((GameManager.flags[(int)n.flag] && !n.InvertFlag)|| (!GameManager.flags[(int)n.flag] && n.InvertFlag))
							{
								GotoNode(n.next);
								return;
							}
						}
					}
					EndDialogue();
				}
		}else
		{
			DialogueHandler.Instance.SetText(CurrentNode.Text[Index]);
		}
	}

	private void GiveItem(ItemBase itemGiven)
	{
		// Only GENERIC and WEAPON items are sent to the player; other types are ignored.
		if(itemGiven.Type == ItemType.GENERIC)
		{
			Player.instance.gameObject.SendMessage("AddItem",itemGiven);
		}else if(itemGiven.Type == ItemType.WEAPON){
			Player.instance.gameObject.SendMessage("AddWeapon",itemGiven);
		}
	}

	private void ExecuteTrigger(DialogueTriggers t)
	{
		switch(t)
		{
			case DialogueTriggers.INCREASE_HEALTH:
				// Sets both the base and the current HP of the player to a fixed 8.
				Player.instance.GetComponent<Character>().HP.baseValue = 8;
				Player.instance.GetComponent<Character>().HP.currentValue = 8;
				gameObject.AddComponent<Temporary>().time = 0.01f;
				break;
			case DialogueTriggers.STUN_ACHIEVEMENT:
				GameManager.GiveAchievement("STUN");
				break;
		}
	}
}
