/*
 * On start, reads saved options from a binary file in the persistent data folder, if the file
 * exists, and applies its music and sound-effect volumes to the assigned group's mixer.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class LoadOptions : MonoBehaviour
{
    public static bool IsStart = true;

    public AudioMixerGroup group;
    
	// Use this for initialization
	void Start () {
        BinaryFormatter bf = new BinaryFormatter();

        if (File.Exists(Application.persistentDataPath + "/ThunderKidOptions.sav"))
        {

            using FileStream file = File.Open(Application.persistentDataPath + "/ThunderKidOptions.sav", FileMode.Open);

            OptionsSaveData data = (OptionsSaveData)bf.Deserialize(file);

            // These names must match exposed parameters of that mixer.
            group.audioMixer.SetFloat("Music", data.MusicVol);
            group.audioMixer.SetFloat("SoundEffects", data.SfxVol);

            file.Close();

        }
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
}
