/*
 * Toggles global audio between silent and a stored volume on a configurable button, and lets the
 * Equals and Minus keys nudge that volume in 0.02 steps within 0 to 1.
 */
using UnityEngine;

public class Mute : MonoBehaviour {
	public string MuteKey = "Mute";
	public float VolumeLevel=1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown(MuteKey))
		{
			if(AudioListener.volume > 0)
			{
				AudioListener.volume = 0;
			}else
			{
				AudioListener.volume=VolumeLevel;
			}
		}
		if(Input.GetKey(KeyCode.Equals)){
			VolumeLevel=Mathf.Min(VolumeLevel+0.02f,1);
			AudioListener.volume = VolumeLevel;
		}
		if(Input.GetKey(KeyCode.Minus)){
			VolumeLevel=Mathf.Max(VolumeLevel-0.02f,0);
			// Lowering the volume while muted only changes the stored level, so the audio stays
			// silent.
			if(AudioListener.volume > 0)
			{
				AudioListener.volume=VolumeLevel;
			}
		}
	}
}
