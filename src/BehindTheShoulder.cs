/*
 * Runs an over-the-shoulder orbit camera. Each frame it lets the base class run its freeze and
 * music logic, then orbits behind Target using the aim axes. It can turn Target to face the
 * camera's yaw, then shifts the view sideways and pulls it in when something blocks the view. The
 * unshifted orbit point is saved in CameraCenter before the offset and collision changes are
 * applied.
 */
using UnityEngine;

public class BehindTheShoulder : CameraBase
{
    public float movementZoom;
    public float collisionZoom;
    public Vector3 aimLocation;
    public float Height = 8.0f;
    public float zoomSpeed = 5.0f;
    public Vector3 AimOffset = new Vector3(1,0,0);
    public float AimDistance = 2;
    public bool followPlayerRotation = true;
    public bool controlPlayer = true;
	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
        base.Update();
        Character player = Target.GetComponent<Character>();


        if(followPlayerRotation)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
        }

        //Station camera in space
        transform.position = Target.position + transform.forward * -FollowDistance;

        //Look at target
        transform.LookAt(Target.position);


        //control rotation


        Vector3 e = transform.eulerAngles;
        //x sweeping limit camera view to between 0 and 80
        float Haxis = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float Vaxis = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;

        // eulerAngles.x comes back between 0 and 360, so values above 180 mean looking upward; 350
        // becomes -10, which the clamp below then raises to 0.
        if(e.x > 180.0f)
        {
            e.x -= 360;
        }
        pitch = Mathf.Clamp(e.x + Vaxis, 0, 80f);

        e.x = pitch;
        e.y += Haxis;

        transform.eulerAngles = e;



        if (controlPlayer)
        {
            Target.eulerAngles = new Vector3(Target.eulerAngles.x, transform.eulerAngles.y, Target.eulerAngles.z);
        }


        // Placed again because pitch and yaw just changed; CameraCenter keeps this point before
        // the sideways offset is added.
        transform.position = (Target.position + transform.forward * -FollowDistance);
        CameraCenter = transform.position;


        transform.position = (transform.position + offset.x * transform.right + offset.y * transform.up + transform.forward * movementZoom * 2);

        RaycastHit hit = new RaycastHit();
        Debug.DrawLine(transform.position, Target.position);
        // Mask 256 tests only layer 8; on a hit between Target and camera, the camera moves to the
        // hit point plus one unit along its forward, back toward the target.
        if (Physics.Linecast(Target.transform.position, transform.position,out hit,256))
        {
            Debug.Log("Colliding");
            transform.position = hit.point + transform.forward;


        }
        else
        {
            collisionZoom = 0;


        }

        

    }
}
