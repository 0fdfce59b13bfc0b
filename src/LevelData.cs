/// <summary>
/// Map data of one level (LevelManager.Levels); nothing fills it yet.
/// </summary>
[System.Serializable]
public class LevelData {
}
