/*
 * Orbits Target at FollowDistance using the aim axes, with pitch limited to -90 to 80 degrees. It
 * shifts by offset along its own right and up axes and pulls in when layer 8 geometry blocks the
 * view.
 */
using UnityEngine;

public class FollowCamera : CameraBase
{
    Vector3 movement;
    public bool restrictMovement;
    public float minFollowDistance = 4;
    public float movementSpeed = 2;
    public float ACC = 1;
    public float FRIC = 3;
	// Use this for initialization
	void Start () {

        // Records the starting camera-to-target offset before base.Start repositions the camera;
        // only its x and y are used later.
        offset = transform.position - Target.transform.position;
        base.Start();
    }
	void LateUpdate () {

        // Starts from last frame's unshifted orbit point, so the offset and collision push do not
        // feed into this frame's angles.
        transform.position = CameraCenter;

        

        if(restrictMovement)
        {
            transform.LookAt(Target);
        }


        Vector3 e = transform.eulerAngles;
        float Haxis = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
        float Vaxis = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;
        
        if (e.x > 180.0f)
        {
            e.x -= 360;
        }
        pitch = Mathf.Clamp(e.x + Vaxis, -90, 80f);
        


        e.x = pitch;
        e.y += Haxis;

        transform.eulerAngles = e;



        Character player = Target.gameObject.GetComponent<Character>();

        transform.position = Target.position - transform.forward * FollowDistance;
        CameraCenter = transform.position;

        transform.LookAt(Target);


        transform.position += transform.right * offset.x + transform.up * offset.y;

        RaycastHit hit = new RaycastHit();
        Debug.DrawLine(transform.position, Target.position);
        if (Physics.Linecast(Target.transform.position, transform.position,out hit,256))
        {
            Debug.Log("Colliding");
            transform.position = hit.point + transform.forward;
        }
	}
}
