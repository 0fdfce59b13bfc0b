/// <summary>
/// A facing: headings within AngleRange degrees of CenterAngle (or the name) add frameOffset to each animation frame.
/// </summary>
[System.Serializable]
public class AnimDirection {
	public string name;
	public int frameOffset;
	public float CenterAngle;
	public float AngleRange;
}
