using UnityEngine;
using Xunit;

public class LevelFlowTests
{
    [Fact]
    public void SaveThenLoadRoundTripsCheckpointAndUnlockedLevels()
    {
        World.Reset();
        GameManager.LevelsUnlocked = 4;
        GameObject p = World.Make("Player", new Vector3(3, 1, -2));
        p.AddComponent<CharacterController>();
        p.AddComponent<Player>();   // Player.Awake saves at once

        GameManager.CheckpointActive = true;
        GameManager.Save();
        GameManager.CheckpointLocation = Vector3.zero;
        GameManager.LevelsUnlocked = 0;
        GameManager.CheckpointActive = false;

        Assert.True(GameManager.Load());
        Assert.Equal(new Vector3(3, 1, -2), GameManager.CheckpointLocation);
        Assert.Equal(4, GameManager.LevelsUnlocked);
        Assert.True(GameManager.CheckpointActive);
        Assert.Empty(Debug.StandInErrors);
    }
}
