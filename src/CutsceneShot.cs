/*
 * One cutscene step: a camera command, events to run, dialogue lines, and its length in seconds as
 * time.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CutsceneShot {
	public string Identifier = string.Empty;
	public CameraCommand cameraCommand;
	public List<CutsceneEvent> CutsceneCommands = new List<CutsceneEvent>();
	public List<CutsceneDialogue> Dialogue = new List<CutsceneDialogue>();
	public float time;
}
