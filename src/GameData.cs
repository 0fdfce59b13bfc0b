/*
 * Serializable record of save progress: the current level, a checkpoint position split into X, Y
 * and Z floats, the checkpoint flag, the unlocked level count, two volume settings and a 25-entry
 * coin array.
 */
using System;

[System.Serializable]
public class GameData {
	public int CurrentLevel;
    public bool Empty = false;
    public float CheckpointLocationX;
    public float CheckpointLocationY;
    public float CheckpointLocationZ;
    public bool CheckpointActive;
    public int LevelsUnlocked;
    public float MusicVolume;
    public float SfxVolume;
    public bool[] Coins = new bool[25];

	public GameData(){
	}

	/// <summary>
	/// Copies only the level, checkpoint and unlock fields; Empty, both volumes and Coins keep
	/// their defaults.
	/// </summary>
	public GameData(GameData source){
		CurrentLevel = source.CurrentLevel;
		CheckpointLocationX = source.CheckpointLocationX;
		CheckpointLocationY = source.CheckpointLocationY;
		CheckpointLocationZ = source.CheckpointLocationZ;
		CheckpointActive = source.CheckpointActive;
		LevelsUnlocked = source.LevelsUnlocked;
	}

}
