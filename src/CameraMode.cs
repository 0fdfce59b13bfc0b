/// <summary>
/// The rig of MultiCamera and RunNGunCamera; FOLLOW comes first as it is the mode they start in.
/// </summary>
public enum CameraMode {
	FOLLOW,
	SHOULDER,
	LOCKON
}
