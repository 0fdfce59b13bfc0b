/*
 * Runs a side-view camera that stays FollowDistance behind the target on z. Its x and y sit
 * between a moving centre point and the target, weighted by OffsetRatio. SetCenter and SetCenterY
 * start a glide of the centre from its current value to a new one. LateUpdate places the camera
 * and then, unless a menu is open, adds the shake and kickback stored by the base class.
 */
using UnityEngine;

public class FixedRelativeCamera : CameraBase
{

	// Use this for initialization
	void Start () {	
        base.Start();
	}
    public Vector2 RelativeCenter = new Vector2(0,0);
    public Vector2 OldCenter;
    public Vector2 NewCenter;
    public Vector2 OffsetRatio;
    public float Height;
    /// <summary>
    /// 1 means no glide is in progress; setting it to 0 starts one.
    /// </summary>
    private float CenterLerp = 1;
    public float CenterLerpRate = 2;

    void LateUpdate()
    {
        UpdatePosition();

        if(!GameManager.InMenu)
        {
            if(PositionShakeMagnitude > 0 )
             {
                 
                 // Offsets each axis by a random amount between -m/2 and m/2; magnitude 1 with
                 // decay 7 lasts about a seventh of a second.
                 transform.position = transform.position + new Vector3(Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude / 2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude / 2);
                 PositionShakeMagnitude -= Time.deltaTime * PositionShakeDecay;
                 
             }
             if(AngleShakeMagnitude > 0)
             {
                 transform.eulerAngles = transform.eulerAngles + new Vector3(Random.value * AngleShakeMagnitude - AngleShakeMagnitude / 2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude / 2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude / 2);
                 AngleShakeMagnitude -= Time.deltaTime * AngleShakeMagnitude;
             }
             if (KickbackDirection.magnitude > 0 )
             {
                 transform.position = transform.position + KickbackDirection;
                 // The step grows by KickbackAcceleration per second while the acceleration falls
                 // by twice KickbackDecay per second, so the push speeds up, slows and stops once
                 // the length reaches 0.
                 KickbackDirection = KickbackDirection.normalized * Mathf.Max(KickbackDirection.magnitude + (KickbackAcceleration * Time.deltaTime),0);
                 KickbackAcceleration -= KickbackDecay * 2 * Time.deltaTime;
             }
        }
    }
        
    public void UpdatePosition()
    {
        if(CenterLerp < 1)
        {
            // With CenterLerpRate 2 the glide takes half a second; Vector2.Lerp clamps t, so
            // overshooting 1 lands exactly on NewCenter.
            CenterLerp += Time.deltaTime * CenterLerpRate;
            RelativeCenter = Vector2.Lerp(OldCenter, NewCenter, CenterLerp);
        }
        // Example: centre x 10, target x 14 and ratio 0.5 give camera x 12; ratio 0 pins the
        // camera to the centre and ratio 1 tracks the target.
        transform.position = new Vector3(RelativeCenter.x + (Target.transform.position.x - RelativeCenter.x) * OffsetRatio.x, RelativeCenter.y + (Target.transform.position.y - RelativeCenter.y) * OffsetRatio.y + Height, Target.transform.position.z - FollowDistance);
        // A target more than 2 units below the centre pulls the centre down to the target's
        // height.
        if(Target.transform.position.y < RelativeCenter.y - 2)
        {
            SetCenterY(Target.transform.position.y);
        }
    }
    public void SetCenter(Vector2 NC)
    {
        // Only x is taken from NC; the pending y is kept.
        NewCenter = new Vector2(NC.x,NewCenter.y);
        if(Vector2.Distance(RelativeCenter, NewCenter) > 0)
        {
            OldCenter = RelativeCenter;
            CenterLerp = 0;
        }
    }
    public void SetCenterY(float newY)
    {
        Vector2 NC = new Vector2(NewCenter.x, newY);
        if (Vector2.Distance(RelativeCenter, NC) > 0)
        {
            OldCenter = RelativeCenter;
            CenterLerp = 0;
            NewCenter = NC;
        }
    }
}
