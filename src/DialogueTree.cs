/*
 * XML-serializable list of dialogue nodes under a root element Dialogue, written as Node items
 * inside a Nodes array. ExportDialogue writes the whole tree to a file, replacing any file already
 * there.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

[XmlRoot("Dialogue")]
public class DialogueTree
{
	public string name;
	[XmlArray("Nodes")]
	[XmlArrayItem("Node")]
	public List<DialogueNode> Nodes = new List<DialogueNode>();

	public DialogueTree(DialogueNode[] list)
	{
		foreach (DialogueNode node in list)
		{
			Nodes.Add(node);
		}
	}

	/// <summary>
	/// XmlSerializer needs a parameterless constructor to read a tree back.
	/// </summary>
	public DialogueTree()
	{
	}

	public void ExportDialogue(string path)
	{
		Debug.Log("exporting Data" + path);
		System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(DialogueTree));
		Stream stream = new FileStream(path, FileMode.Create);
		serializer.Serialize(stream, this);
		stream.Close();
	}
}
