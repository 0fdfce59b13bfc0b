/*
 * Holds the camera state shared by the subclass cameras: follow distance and offset, aim-axis
 * names, and shake and kickback values that subclasses read and apply. Update runs a time freeze
 * counted in frames and a music crossfade, and does neither while the game is paused. Start needs
 * an AudioSource on the object and an assigned Target. The effect and music methods only store
 * values, which later Update calls act on.
 */
using UnityEngine;

public class CameraBase : MonoBehaviour
{

	public Transform Target;
    public Transform Shop;
	public float FollowDistance = 8.0f;
    public float StartFollowDistance;
    public float MaxZoomIn = 5.0f;
    public float MaxZoomOut = 10.0f;
    public float MovementDistanceMod = 3.0f;
    public Vector3 offset;
    public Vector3 CameraCenter = (new Vector3(0,0,0));
    public Vector3 forwardNormal = (new Vector3(0,0,0));

    protected string verticalAxis = "Aim Vertical";
    protected string horizontalAxis = "Aim Horizontal";
    public float sweepSpeed = 40;
    public float pitch;
    private float MusicVolume = 1;
    /// <summary>
    /// The sign selects the fade: negative fades out at its magnitude, positive fades in, and zero
    /// holds the volume.
    /// </summary>
    private float MusicVolumeDirection;
    protected AudioClip LevelMusic;
    protected AudioClip NewMusic;
    private float VolumeFadeSpeed = 4;
    protected float PositionShakeMagnitude;
    public float PositionShakeDecay = 7;
    protected float AngleShakeMagnitude;
    public float AngleShakeDecay = 7;
    protected float KickbackAcceleration;
    public float KickbackDecay = 7;
    protected Vector3 KickbackDirection;
    /// <summary>
    /// Counted in Update calls, not seconds; a negative value means idle.
    /// </summary>
    public float FreezeTime = 0;
    public Transform InventoryScreen;
    public bool AngleLock = false;
	protected void Update () {


        // Cutscenes always run at normal speed and cancel any freeze.
        if(GameManager.InCutscene)
        {
            Time.timeScale = 1;
            FreezeTime = 0;
        }

        if (!GameManager.Paused())
        {


            // Example: after Freeze(3) each update lowers the count, 3 to 2 to 1 to 0, and the
            // update that reaches 0 restores scale 1. The next update sees 0, runs once more and
            // leaves the count at -1.
            if (FreezeTime >= 0)
            {

                Time.timeScale = 0;
                FreezeTime--;
                if (FreezeTime <= 0)
                {
                    Time.timeScale = 1;
                }
            }





            AudioSource source = GetComponent<AudioSource>();

            if (source != null)
            {
                if (MusicVolumeDirection < 0)
                {
                    // With speed 2 and VolumeFadeSpeed 4 the volume drops 8 per second, reaching 0
                    // in an eighth of a second. The pending clip then starts and fades in at
                    // direction 1, which is 4 per second.
                    MusicVolume = Mathf.Max(0, MusicVolume + (Time.deltaTime) * MusicVolumeDirection * VolumeFadeSpeed);
                    source.volume = MusicVolume;
                    if (MusicVolume <= 0)
                    {
                        source.clip = NewMusic;
                        source.Play();
                        MusicVolumeDirection = 1;
                        MusicVolumeDirection = Mathf.Abs(MusicVolumeDirection);
                    }
                }
                else if (MusicVolumeDirection > 0)
                {
                    MusicVolume = Mathf.Min(1, MusicVolume + (Time.deltaTime) * MusicVolumeDirection * VolumeFadeSpeed);
                    source.volume = MusicVolume;
                    if (MusicVolume >= 1)
                    {
                        MusicVolumeDirection = 0;
                    }
                }
            }
        }
    }

	// Use this for initialization
	protected void Start () {
        // The clip playing at start becomes the level music that RevertMusic returns to.
        LevelMusic = GetComponent<AudioSource>().clip;
        // Initial placement is FollowDistance behind Target along Target's own forward.
        transform.position = Target.position + Target.transform.forward * -FollowDistance;

        StartFollowDistance = FollowDistance;
	}
    public void CenterCamera()
    {
    }

    public void PositionShake(float magnitude)
    {
        PositionShakeMagnitude = magnitude;
    }
    public void AngleShake(float magnitude)
    {
        AngleShakeMagnitude = magnitude;
    }
    public void Freeze(float time)
    {
        // A new freeze is ignored while one is still counting down.
        if(FreezeTime <= 0)
        {
            FreezeTime = time;
            Time.timeScale = 0;
        }
    }
    public void TurnOffFreezeTime()
    {
        // 0 lets the freeze branch run once more, on the next update outside a pause, to restore
        // normal time and go idle.
        FreezeTime = 0;
    }
    public void Kickback(Vector3 direction)
    {
        // Stores a step of length 0.1 in the push direction and uses the vector's length as the
        // starting rate at which that step grows.
        KickbackDirection = direction.normalized * 0.1f;
        KickbackAcceleration = direction.magnitude;
    }
    public void SetTarget(Transform target)
    {
        Target = target;
    }
    public void CreateShop(GameObject character)
    {
        // Spawns a copy of the Shop prefab and hands it the character's Inventory.
        Transform shop = GameObject.Instantiate<Transform>(Shop);
        shop.gameObject.GetComponent<ShopScreen>().SetCharacter(character.GetComponent<Inventory>());

    }
    public void ChangeMusic(AudioClip music, float speed)
    {
        // Requesting the clip already assigned does nothing; otherwise the current clip fades out
        // at the given speed before NewMusic starts.
        if (GetComponent<AudioSource>().clip != music)
        {
            NewMusic = music;
            MusicVolumeDirection = -speed;
        }
    }
    public void ChangeLevelMusic(AudioClip music, float speed)
    {
        if (GetComponent<AudioSource>().clip != music)
        {
            NewMusic = music;
            MusicVolumeDirection = -speed;
            // Also remembered as the clip RevertMusic returns to.
            LevelMusic = music;
        }
    }
    public void RevertMusic()
    {
        NewMusic = LevelMusic;
        Debug.Log("New Music" + NewMusic.name);
        // Fades out at rate 1 even when the level music is already the current clip.
        MusicVolumeDirection = -1;

    }
    public void SetDistance(float Distance)
    {
        FollowDistance = Distance;
    }
    public void ResetDistance()
    {
        // StartFollowDistance is captured in Start, so this restores the distance the camera began
        // with.
        FollowDistance = StartFollowDistance;
    }

}
