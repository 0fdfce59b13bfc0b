/*
 * Keeps one LevelManager that survives scene loads, along with a static store of per-object save
 * data keyed by integer ID. SetDestroyed and SetFlag record state and create an ObjectSaveData
 * entry on the first write. GetDestroyed and GetFlag read it back and fall back to false or
 * DEFAULT when no entry exists. Awake keeps the first instance, destroys later duplicates and
 * resets CurrentRoom.
 */
using System.Collections.Generic;
using UnityEngine;

//Managing the current level.
public class LevelManager : MonoBehaviour
{
    private static LevelManager _instance;
    public static List<LevelData> Levels;
    /// <summary>
    /// Static, so saved object data lives across scene loads and is shared by all callers.
    /// </summary>
    public static LevelSaveData SaveData = new LevelSaveData();

    public static int CurrentRoom;
    public static Vector2 CurrentMapLocation;

    public static LevelManager instance
    {
        get
        {
            if (_instance == null)
            {
                // Lazy lookup for access before any Awake has run; it stays null if no
                // LevelManager is in the scene.
                _instance = FindObjectOfType<LevelManager>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            // If there is not already a LevelManager instance, set it to this.
            _instance = this;
            DontDestroyOnLoad(this);

            ResetValues();
        }
        else if (this != _instance)
            Destroy(gameObject);
    }

    public void ResetValues()
    {
        CurrentRoom = 0;
        InitMaps();
    }

    public static void InitMaps()
    {
    }

    public static void SetDestroyed(int ID)
    {
        ObjectSaveData o = FindData(ID);
        if(o != null)
        {
            o.Destroyed = true;
        }
        else
        {
            // No entry yet for this ID: create one already marked destroyed and add it to
            // SaveData.Objects.
            ObjectSaveData newData = new ObjectSaveData();
            newData.ObjectIndex = ID;
            newData.Destroyed = true;
            SaveData.Objects.Add(newData);
        }
    }
    public static bool GetDestroyed(int ID)
    {
        ObjectSaveData o = FindData(ID);
        if (o != null)
        {
            return o.Destroyed;
        }
        return false;
    }

    public static void SetFlag(int ID, int index, bool f)
    {
        ObjectSaveData o = FindData(ID);
        if (o != null)
        {
            // index must lie within the entry's Flags, or the indexer throws.
            o.Flags[index] = f;
        }
        else
        {
            ObjectSaveData newData = new ObjectSaveData();
            newData.ObjectIndex = ID;
            newData.Flags[index] = f;
            SaveData.Objects.Add(newData);
        }
    }
    /// <summary>
    /// The three-state result separates an object with no saved data (DEFAULT) from one whose flag
    /// was saved as false.
    /// </summary>
    public static FLAGSTATE GetFlag(int ID, int index)
    {
        ObjectSaveData o = FindData(ID);
        if (o != null)
        {
            if (o.Flags[index] == true)
            {
                return FLAGSTATE.TRUE;
            }
            else
            {
                return FLAGSTATE.FALSE;
            }
        }
        return FLAGSTATE.DEFAULT;
    }

    /// <summary>
    /// Null when nothing was stored for this ID, so GetDestroyed is false and GetFlag is DEFAULT.
    /// </summary>
    public static ObjectSaveData FindData(int ID)
    {
        return SaveData.GetObjectData(ID);
    }
}
