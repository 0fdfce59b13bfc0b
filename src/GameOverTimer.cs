using UnityEngine;

/// <summary>
/// Added to the player on death; after Delay seconds the level is reloaded.
/// </summary>
public class GameOverTimer : MonoBehaviour
{
	public float Delay = 3;

	void Update()
	{
		Delay -= Time.deltaTime;
		if (Delay <= 0)
		{
			Debug.Log("Game over: resetting level");
			enabled = false;
			// Rereads the build index in case CurrentLevel was cleared by a level change.
			GameManager.GetCurrentLevel();
			GameManager.ResetLevel();
		}
	}
}
