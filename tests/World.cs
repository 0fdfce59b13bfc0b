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
