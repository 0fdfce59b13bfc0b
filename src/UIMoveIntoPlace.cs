/*
 * Slides UI elements from an offset back to their placed positions and starts a sound effect and
 * music after countdowns. Start stores each target's current position as its end and adds the
 * offset to get its start. Update then eases ArrivalCounter from 1 to 0 at ArrivalRate per second.
 */
using UnityEngine;

public class UIMoveIntoPlace : MonoBehaviour
{
    public UIMoveData[] MoveData;
    public AudioClip SoundEffect;
    public float SoundEffectTimer;
    public AudioSource Music;
    public float MusicTimer;

	// Use this for initialization
	void Start ()
    {
        Time.timeScale = 1;
		foreach(UIMoveData data in MoveData)
        {
            data.EndPosition = data.Target.position; //target's original postion
            data.StartPosition = data.Target.position + data.RelativeStartPosition; //start position in relation to target's orginal position
            data.ArrivalCounter = 1;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
		foreach(UIMoveData data in MoveData)
        {
            if(data.ArrivalCounter > 0)
            {
                // Example: with ArrivalRate 2 and 0.1 s frames, the counter reaches 0 after five
                // frames. The clamp makes the last lerp land exactly on EndPosition.
                data.ArrivalCounter = Mathf.Max(data.ArrivalCounter - (Time.deltaTime * data.ArrivalRate), 0);
                data.Target.transform.position = Vector3.Lerp(data.EndPosition, data.StartPosition, data.ArrivalCounter); //lerp between start and end positions
            }
        }
        // A timer that starts at 0 or below never fires, and each timer fires at most once.
        if(SoundEffectTimer > 0)
        {
            SoundEffectTimer -= Time.deltaTime;
            if (SoundEffectTimer <= 0)
            {
                GetComponent<AudioSource>().PlayOneShot(SoundEffect);
            }
        }
        if (MusicTimer > 0)
        {
            MusicTimer -= Time.deltaTime;
            if (MusicTimer <= 0)
            {
                Music.Play();
            }
        }
    }
}
