using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// One node of a conversation: a speaker, lines typed one after another, links to the next nodes, and what entering it does.
/// A CHOICE node offers one choice per Next link, labelled with the Text line of the same index.
/// </summary>
[System.Serializable]
public class DialogueNode {
	public int ID;
	public DialogueType Type;
	public string Name = string.Empty;
	public List<string> Text = new List<string>();
	public List<DialogueNext> Next = new List<DialogueNext>();
	public DialogueTriggers Trigger;
	public DialogueFlag SetFlag;
	[XmlIgnore]
	public ItemBase ItemGiven;
	public bool Pause;

	public DialogueNode() {
	}

	public DialogueNode(DialogueType type, string name, string text) {
		Type = type;
		Name = name;
		Text.Add(text);
	}

	/// <summary>
	/// A single line followed by the node next; -1 ends the dialogue.
	/// </summary>
	public DialogueNode(DialogueType type, string name, string text, int next) : this(type, name, text) {
		DialogueNext n = new DialogueNext();
		n.next = next;
		Next.Add(n);
	}

	public List<DialogueChoice> GetChoiceList() {
		List<DialogueChoice> choices = new List<DialogueChoice>();
		for (int i = 0; i < Next.Count; i++) {
			DialogueChoice c = new DialogueChoice();
			c.text = i < Text.Count ? Text[i] : string.Empty;
			c.next = Next[i];
			choices.Add(c);
		}
		return choices;
	}
}
