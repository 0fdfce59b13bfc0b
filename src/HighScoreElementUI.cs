using UnityEngine;

/// <summary>
/// One row of the high score table.
/// </summary>
public class HighScoreElementUI : MonoBehaviour {
}
