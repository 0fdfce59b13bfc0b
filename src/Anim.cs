/// <summary>
/// A named sprite animation: frame indices into SpriteAnimator.image (-1 is blank), looping or holding the last frame.
/// </summary>
[System.Serializable]
public class Anim {
	public string name;
	public int[] frames = new int[0];
	public bool loops = true;
}
