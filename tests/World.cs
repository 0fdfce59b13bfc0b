using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a fresh engine stand-in with its own data folders, and small builders for scene objects.</summary>
public static class World
{
    public static string Reset()
    {
        StandIn.Reset();
        StandIn.Echo = false;
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        StandIn.PersistentDataPath = dir;
        StandIn.DataPath = dir;
        // The game's own statics outlive a scene, as they do in Unity: each test starts from a fresh run.
        GameManager.ResetGame();
        GameManager.InMenu = GameManager.InDialogue = GameManager.InCutscene = GameManager.InShop = false;
        GameManager.CheckpointActive = GameManager.PortalUsed = GameManager.SurvivalMode = false;
        GameManager.VictoryTimer = -1;
        GameManager.LevelsUnlocked = 0;
        GameManager.SaveSlot = 0;
        GameManager.flags = new bool[6];
        GameManager.Coins = new bool[28];
        GameManager.PlayerData = new CharacterData();
        LevelManager.SaveData = new LevelSaveData();
        Player.instance = null;
        HallucinationManager.HallucinationLevel = 0;
        HallucinationManager.InMysteriousPlace = false;
        return dir;
    }

    public static GameObject Make(string name, Vector3 position, string tag = null)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        if (tag != null) g.tag = tag;
        return g;
    }
}
