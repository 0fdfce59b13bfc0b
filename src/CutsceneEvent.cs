using UnityEngine;

/// <summary>
/// One action of a shot on the actor at index actor. It fires once Delay has run out; AnimationName is also the scene of NEXT_SCENE.
/// </summary>
[System.Serializable]
public class CutsceneEvent {
	public CutsceneEventType command;
	public int actor;
	public Vector3 target;
	public bool setOrientation;
	public float Orientation;
	public Vector3 DirectMoveStartPosition;
	public float Delay;
	public bool Executed;
	public string AnimationName = string.Empty;
	public AudioClip Sfx;
	public float Magnitude;
}
