/*
 * Serializable list of per-object save records for a level, with linear lookups by ObjectIndex.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class LevelSaveData {

    public List<ObjectSaveData> Objects = new List<ObjectSaveData>();


    public LevelSaveData(){

    }

    public ObjectSaveData GetObjectData(int ID){
        foreach (ObjectSaveData o in Objects)
        {
            if (o.ObjectIndex == ID)
                return o;
        }

        return null;
    }

    /// <summary>
    /// Keeps scanning past a matching record that is not destroyed, so a later record with the same
    /// ID can still return true.
    /// </summary>
    public bool CheckDestroyed(int ID){
        foreach (ObjectSaveData o in Objects) {
            if (o.ObjectIndex == ID)
                if (o.Destroyed)
                    return true;
        }

        return false;
    }

}
