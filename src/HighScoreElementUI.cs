using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the high score table.
/// </summary>
public class HighScoreElementUI : MonoBehaviour {
	public Text Rank;
	public Text Name;
	public Text Score;
}
