/// <summary>
/// ABSOLUTE moves from the start to the end value, RELATIVE follows an actor, STATIC leaves the camera alone.
/// </summary>
public enum CameraCommandType {
	ABSOLUTE,
	RELATIVE,
	STATIC
}
