/*
 * Serializable save record for one object, keyed by ObjectIndex, holding destroyed state, an
 * optional position and five flags.
 */
using System;

[System.Serializable]
public class ObjectSaveData {

    public int ObjectIndex;
    public bool Destroyed;

    public bool SavePosition;
    public float PositionX;
    public float PositionY;
    public float PositionZ;

    public bool[] Flags = new bool[5];

    public ObjectSaveData(){

    }

}
