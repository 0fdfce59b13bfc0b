using UnityEngine;

/// <summary>
/// How the camera moves and looks during a shot. The target cues are actor tags; FOV and FogDistance of zero or less keep the current values.
/// </summary>
[System.Serializable]
public class CameraCommand {
	public CameraCommandType MoveType;
	public CameraCommandType LookType;
	public Vector3 StartPosition;
	public Vector3 EndPosition;
	public Quaternion StartDirection = Quaternion.identity;
	public Quaternion EndDirection = Quaternion.identity;
	public bool CosMovementCurve;
	public string targetCueLook = string.Empty;
	public string targetCueMove = string.Empty;
	public float FOV;
	public float FogDistance;
}
