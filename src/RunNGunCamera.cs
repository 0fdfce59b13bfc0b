/*
 * Places a camera each LateUpdate through the follow, shoulder or lock-on routine picked by
 * SetMode, then adds random position and angle shake, even during cutscenes. Unlike the damped
 * variant, each routine rebuilds the pose every frame from CameraCenter or the target position,
 * with no smoothing between frames. Stick input comes from Unity's Input axes. Each placement ends
 * with a linecast from the target against layer 8 that pulls the camera in front of obstacles.
 */
using UnityEngine;

/// <summary>
/// Run and gun camera for use with thirdperson move controller.
/// </summary>
public class RunNGunCamera : CameraBase {
	
	[Header("General Variables")]
	public float minFollowDistance = 4;
	
	public float MovementSpeed = 2;
	public float ACC = 1f;
	public float FRIC = 3;
	
	public float Height = 8;
	
	public float zoomSpeed = 5f;
	
	public Vector3 AimOffset = new Vector3(1, 0, 0);
	public float AimDistance = 2;
	
	public bool followPlayerRotation = true;
	public bool controlPlayer = true;
	
	public float pitchMin = -80f;
    public float pitchMax = 80f;
	
	private Vector3 movement;
	public float movementZoom = 0f;
	public float collisionZoom;
	
	public Vector3 aimLocation;
	public bool Follow_restrictMovement;
	private CameraMode mode;
	
	public bool SnapInFrontOfObjects = true;


	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		// In a cutscene no mode routine runs, but the shake below still applies.
		if(GameManager.InCutscene){
			
		}else{
			switch (mode){
				case CameraMode.FOLLOW:
					Follow();
					break;
				case CameraMode.SHOULDER:
					BehindTheShoulder();
					break;
				case CameraMode.LOCKON:
					LockOn();
					break;
				default:
					forwardNormal = transform.forward;
					break;
			}
		}
		
		// The mode routines rebuild the pose from CameraCenter or the target each frame, so in
		// those modes the shake offset does not build up across frames.
		if (PositionShakeMagnitude > 0){
			transform.position += new Vector3(Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2);
			PositionShakeMagnitude -= Time.deltaTime * PositionShakeDecay;
		}
		if (AngleShakeMagnitude > 0){
			transform.eulerAngles += new Vector3(Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2);
			AngleShakeMagnitude -= Time.deltaTime * AngleShakeMagnitude;
		}
	}
	
	public void BehindTheShoulder(){
		
		Character character = Target.GetComponent<Character>();
		
		transform.position = CameraCenter;
		
		if(followPlayerRotation){
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
		}
		
		transform.position = Target.position + transform.forward * -FollowDistance;
		
		// The camera faces the target before its angles are read, so stick pitch and yaw start
		// from a view aimed at the target.
		transform.LookAt(Target.position);
		
		Vector3 oldAngle = transform.eulerAngles;
		
		//Get the camera input from the camera's control button (Right Stick on the Gamepad by default)
		float yawAngle = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
		float pitchAngle = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;
		
		if (oldAngle.x > 180){
			oldAngle.x -= 360;
		}
		
		pitch = Mathf.Clamp(oldAngle.x + pitchAngle, pitchMin, pitchMax);
		oldAngle.x = pitch;
		oldAngle.y += yawAngle;
		transform.eulerAngles = oldAngle;
		
		
		transform.position = Target.position + transform.forward * -FollowDistance;
		
		CameraCenter = transform.position;
		
		CalculateZoom(character);
		
		// The right offset is scaled by the world-x gap between camera and target: with the camera
		// 3 units toward +x and offset.x 1, it moves 3 units along -right.
		transform.position = transform.position + offset.x * transform.right * -(transform.position.x - Target.position.x) + offset.y * transform.up + transform.forward * movementZoom;
		
		
		if(SnapInFrontOfObjects){
			RaycastHit hitinfo = new RaycastHit();
			
			Debug.DrawLine(transform.position, Target.position);
			
			if(Physics.Linecast(Target.transform.position, transform.position, out hitinfo, 1 << 8)){
				transform.position = hitinfo.point + transform.forward;
			}else{
				collisionZoom = 0;
			}
		}
	}
	
	/// <summary>
	/// Pitch is limited to 0–80 degrees here rather than pitchMin and pitchMax, so the camera stays
	/// level with or above the target.
	/// </summary>
	public void Follow(){
		
		Quaternion oldR = transform.rotation;
		
		transform.position = CameraCenter;
		float oldPitch = transform.eulerAngles.x;
		if(Follow_restrictMovement){
			transform.LookAt(Target);
		}
		
		Vector3 oldAngle = new Vector3(oldPitch, transform.eulerAngles.y, transform.eulerAngles.z);
		
		//Get the camera input from the camera's control button (Right Stick on the Gamepad by default)
		float yawAngle = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
		float pitchAngle = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;
		
		if (oldAngle.x > 180){
			oldAngle.x -= 360;
		}
		
		pitch = Mathf.Clamp(oldAngle.x + pitchAngle, 0f, 80f);
		oldAngle.x = pitch;
		oldAngle.y += yawAngle;
		
		transform.eulerAngles = oldAngle;
		
		Character character = Target.gameObject.GetComponent<Character>();
		// Not normalized, so this is the walk speed along the view direction, in the same units as
		// MOVE_MAX_SPEED.
		float Movement = Vector3.Dot(character.WalkMovement, transform.forward);
		
		forwardNormal = transform.forward;
		
		transform.position = Target.position - transform.forward * FollowDistance;
		
		CameraCenter = transform.position;
		
		transform.LookAt(Target);
		
		Quaternion finalR = transform.rotation;
		
		float ZoomMod;
		// With MOVE_MAX_SPEED 10 and MovementDistanceMod 2, walking away at 10 gives ZoomMod -1
		// (one unit back), standing still gives 1, and walking toward the camera at 10 gives 2
		// (two units forward).
		if(Movement / character.MOVE_MAX_SPEED > 0){
			ZoomMod = 1 + -Movement * MovementDistanceMod / character.MOVE_MAX_SPEED;
		}else{
			ZoomMod = 1 + -Movement / character.MOVE_MAX_SPEED;
		}
		
		transform.position += transform.right * offset.x + transform.up * offset.y + transform.forward * ZoomMod;
		
		if(SnapInFrontOfObjects){
			RaycastHit hitinfo = new RaycastHit();
			
			Debug.DrawLine(transform.position, Target.position);
			
			if(Physics.Linecast(Target.transform.position, transform.position, out hitinfo, 1 << 8)){
				transform.position = hitinfo.point + transform.forward;
			}
		}
	}
	
	/// <summary>
	/// Yaw comes from the player's facing and only pitch takes stick input, clamped to 0–80. The
	/// zoom term is doubled, and the camera ends up aimed at the lock-on target.
	/// </summary>
	public void LockOn(){
		
		Character character = Target.GetComponent<Character>();
		LockOnTarget LockOn = Target.GetComponent<LockOnTarget>();
		
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
		
		transform.position = Target.position + transform.forward * -FollowDistance;
		
		transform.LookAt(Target.position);
		
		Vector3 oldAngle = transform.eulerAngles;
		
		//Get the camera input from the camera's control button (Right Stick on the Gamepad by default)
		float yawAngle = Input.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
		float pitchAngle = Input.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;
		
		if (oldAngle.x > 180){
			oldAngle.x -= 360;
		}
		
		pitch = Mathf.Clamp(oldAngle.x + pitchAngle, 0f, 80f);
		oldAngle.x = pitch;
		transform.eulerAngles = oldAngle;
		
		
		transform.position = Target.position + transform.forward * -FollowDistance;
		
		CameraCenter = transform.position;
		
		CalculateZoom(character);
		
		transform.position = transform.position + offset.x * transform.right + offset.y * transform.up + transform.forward * movementZoom * 2;
		
		RaycastHit hitinfo = new RaycastHit();
		
		Debug.DrawLine(transform.position, Target.position);
		
		// The camera turns before the linecast, so a snap's one-unit step follows the new facing
		// toward the lock-on target.
		transform.LookAt(LockOn.currentTarget);
		
		if(Physics.Linecast(Target.transform.position, transform.position, out hitinfo, 1 << 8)){
			transform.position = hitinfo.point + transform.forward;
		}else{
			collisionZoom = 0;
		}
	}
	
	/// <summary>
	/// Here zoomSpeed defaults to 5, so movementZoom moves about 0.083 per frame at 60 fps toward
	/// the speed-based bound.
	/// </summary>
	public void CalculateZoom(Character character){
		if(character.SpeedPercentage() < 0){
			movementZoom = Mathf.Min(movementZoom + zoomSpeed * Time.deltaTime, MaxZoomIn * -character.SpeedPercentage());
		}else{
			movementZoom = Mathf.Max(movementZoom - zoomSpeed * Time.deltaTime, -MaxZoomOut * character.SpeedPercentage());
		}
	}
	
	public void SetMode(CameraMode m){
		mode = m;
	}
}
