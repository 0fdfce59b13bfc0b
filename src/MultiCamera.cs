/*
 * Places a third-person camera each LateUpdate. It first restores the position it had before last
 * frame's shake, runs the follow, shoulder or lock-on routine chosen through SetMode, saves that
 * result, and only then adds random position and angle shake and kickback. The routines keep oldP,
 * oldR, OldLocation and CameraCenter between frames so they can damp motion with Lerp and Slerp.
 * They read stick yaw and pitch from Rewired player 0 and linecast from the target against layer 8
 * to pull the camera in front of blocking geometry. ResetDamping zeroes AngleTimer, which scales
 * the damping and climbs back to 1.
 */
using UnityEngine;
using Rewired;

/// <summary>
/// MultiCamera camera for use with thirdperson move controller.
/// </summary>
public class MultiCamera : CameraBase {
	
	[Header("General Variables")]
	public float minFollowDistance = 4;
	
	public float MovementSpeed = 2;
	public float ACC = 1f;
	public float FRIC = 3;
	public float MovementDampening = 5f;
	public float AngleDampening = 1f;
	public float zoomSpeed = .2f;
	public float angleSpeed = 0.2f;
	
	public float pitchMin = -80f;
    public float pitchMax = 80f;
	
	private Vector3 movement;
	public float movementZoom = 0f;
	public float movementAngle = 0f;
	public float targetMovementAngle = 0f;
	public float collisionZoom;
	public bool Follow_restrictMovement;
	private CameraMode mode;

    [Header("Follow Variables")]
    public Vector3 FollowOffset = new Vector3();
	
    [Header("Shoulder Variables")]
    public Vector3 AimOffset = new Vector3(1, 0, 0);
	public bool followPlayerRotation = true;
	public bool controlPlayer = true;
    
    [Header("LockOn Variables")]
    public Vector3 LockOnOffset = new Vector3(1, 0, 0);
    public float Height = 8;
	
	/// <summary>
	/// Pose without shake or kickback; restoring it first keeps those effects from building up in
	/// the tracked position.
	/// </summary>
	private Vector3 UnmodifiedPosition = new Vector3();
	private Quaternion oldR = new Quaternion();
	private Vector3 oldP = new Vector3();
	private Vector3 OldLocation = new Vector3();
	
	private Rewired.Player p;
	
	/// <summary>
	/// The first Follow call uses OldLocation as it stands: set by earlier shoulder or lock-on
	/// frames, or else still the zero vector.
	/// </summary>
	private bool StartFollow = true;
	
	/// <summary>
	/// Multiplies the damping factors; at AngleResetSpeed 2 it rises from 0 back to 1 in half a
	/// second.
	/// </summary>
	public float AngleTimer = 1f;
	private float AngleResetSpeed = 2f;
	
	public bool SnapInFrontOfObjects = true;
	
	private void Awake(){
		p = ReInput.players.GetPlayer(0);
	}

	// Use this for initialization
	void Start () {
		StartFollowDistance = FollowDistance;
		transform.position = Target.position - transform.forward * FollowDistance;
		UnmodifiedPosition = transform.position;
		oldP = transform.position;
		oldR = transform.rotation;
		
		// Needs an AudioSource on the same object, or this line throws.
		LevelMusic = GetComponent<AudioSource>().clip;
	}

	// Update is called once per frame
	void LateUpdate () {
		// During a cutscene no placement runs and UnmodifiedPosition is untouched, yet shake and
		// kickback below still apply outside menus.
		if(GameManager.InCutscene){
			
		}else{
			transform.position = UnmodifiedPosition;
			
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
			
			UnmodifiedPosition = transform.position;
			
			if(AngleTimer < 1){
				AngleTimer = Mathf.Min(AngleTimer + AngleResetSpeed * Time.deltaTime, 1);
			}
		}
		if(!GameManager.InMenu){		
			if (PositionShakeMagnitude > 0){
				// Each axis moves by a uniform amount in [-M/2, M/2]; the magnitude then falls
				// linearly at PositionShakeDecay per second.
				transform.position += new Vector3(Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2, Random.value * PositionShakeMagnitude - PositionShakeMagnitude/2);
				PositionShakeMagnitude -= Time.deltaTime * PositionShakeDecay;
			}
			if (AngleShakeMagnitude > 0){
				transform.eulerAngles += new Vector3(Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2, Random.value * AngleShakeMagnitude - AngleShakeMagnitude/2);
				// Angle shake shrinks by its own size times deltaTime, so it decays roughly
				// exponentially: about 37% remains after one second.
				AngleShakeMagnitude -= Time.deltaTime * AngleShakeMagnitude;
			}
			
			if(KickbackDirection.magnitude > 0){
				transform.position += KickbackDirection;
				// Length changes by KickbackAcceleration per second while that rate drops by
				// KickbackDecay; once the length clamps to 0 the vector is zero and the block
				// stops running.
				KickbackDirection = KickbackDirection.normalized * Mathf.Max(KickbackDirection.magnitude + KickbackAcceleration * Time.deltaTime, 0);
				KickbackAcceleration -= KickbackDecay * Time.deltaTime;
			}
		}
	}
	
	/// <summary>
	/// Starts from last frame's CameraCenter, can align yaw with the target, adds stick input and
	/// sets the camera FollowDistance behind the target. That point becomes the new CameraCenter.
	/// AimOffset and movementZoom are added next, and the result is damped from the previous
	/// position.
	/// </summary>
	public void BehindTheShoulder(){
		
		Character character = Target.GetComponent<Character>();
		
		Quaternion oldR = transform.rotation;
		Vector3 oldLoc = transform.position;
		transform.position = CameraCenter;
		
		float oldPitch = transform.eulerAngles.x;
		if(followPlayerRotation){
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
		}
		
		transform.position = Target.position + transform.forward * -FollowDistance;
		
		Vector3 oldAngle = new Vector3(oldPitch, transform.eulerAngles.y, transform.eulerAngles.z);
		
		//Get the camera input from the camera's control button (Right Stick on the Gamepad by default)
		float yawAngle = p.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
		float pitchAngle = p.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;
		
		// eulerAngles.x comes back in 0–360, so 350 becomes -10 before clamping to
		// pitchMin..pitchMax.
		if (oldAngle.x > 180){
			oldAngle.x -= 360;
		}
		
		pitch = Mathf.Clamp(oldAngle.x + pitchAngle, pitchMin, pitchMax);
		oldAngle.x = pitch;
		oldAngle.y += yawAngle;
		transform.eulerAngles = oldAngle;
		
		
		transform.position = Target.position + transform.forward * -FollowDistance;
		
		Quaternion finalR = transform.rotation;
		
		transform.rotation = finalR;
		
		CameraCenter = transform.position;
		
		CalculateZoom(character);
		
		offset = AimOffset;
		
		transform.position = transform.position + offset.x * transform.right + offset.y * transform.up + transform.forward * movementZoom;
		
		// Lerp clamps t; with MovementDampening 5 at 60 fps, t ≈ 0.083, closing about 8% of the
		// gap each frame.
		transform.position = Vector3.Lerp(oldLoc, transform.position, MovementDampening * Time.deltaTime);
		
		// Stored before the collision snap below, for Follow to pick up if the mode changes.
		oldP = transform.position;
		OldLocation = oldLoc;
		this.oldR = transform.rotation;
		
		if(SnapInFrontOfObjects){
			RaycastHit hitinfo = new RaycastHit();
			
			Debug.DrawLine(transform.position, Target.position);
			
			oldLoc = transform.position;
			
			OldLocation = oldLoc;
			
			oldR = transform.rotation;
			// Hits only layer 8. Forward points at the target here, so the camera lands one unit
			// past the hit, on the target's side.
			if(Physics.Linecast(Target.transform.position, transform.position, out hitinfo, 1 << 8)){
				transform.position = hitinfo.point + transform.forward;
			}else{
				collisionZoom = 0;
			}
		}
	}
	
	/// <summary>
	/// Records the current pose as Follow's damping start and applies only the collision snap.
	/// </summary>
	public void NewFollow(){
		oldP = transform.position;
		oldR = transform.rotation;
		
		if(SnapInFrontOfObjects){
			RaycastHit hitinfo = new RaycastHit();
			
			Debug.DrawLine(transform.position, Target.position);
			
			if(Physics.Linecast(Target.transform.position, transform.position, out hitinfo, 1 << 8)){
				transform.position = hitinfo.point + transform.forward;
			}
		}
	}
	
	/// <summary>
	/// Resumes from the pre-snap pose saved last frame (oldP, oldR), so collision snapping does not
	/// feed into the damping.
	/// </summary>
	public void Follow(){
		
		Character character = Target.gameObject.GetComponent<Character>();
		
		transform.position = oldP;
		transform.rotation = oldR;
		
		if(StartFollow){
			transform.position = OldLocation - transform.forward * FollowDistance;
		}
		
		StartFollow = false;
		
		OldLocation = Target.transform.position;
		
		float oldPitch = transform.eulerAngles.x;
		
		if(Follow_restrictMovement){
			transform.LookAt(Target, Vector3.up);
		}
		
		Vector3 oldAngle = new Vector3(oldPitch, transform.eulerAngles.y, transform.eulerAngles.z);
		
		transform.eulerAngles = oldAngle;
		
		// Normalized walk direction dotted with camera axes gives -1..1; 1 means walking straight
		// away from the camera.
		float ForwardMovement = Vector3.Dot(character.WalkMovement.normalized, transform.forward);
		float RightMovement = Vector3.Dot(character.WalkMovement.normalized, transform.right);
		
		forwardNormal = transform.forward;
		
		// While falling the camera is not pulled back to FollowDistance and no offset is added, so
		// apart from stick orbiting it stays at oldP.
		if(!character.Falling){
			transform.position = Target.position - transform.forward * FollowDistance;
		}
		// Offset based on speed
		movementAngle = Mathf.Lerp(movementAngle, targetMovementAngle * RightMovement, angleSpeed);

		transform.LookAt(Target);
		
		Quaternion finalR = transform.rotation;
		transform.rotation = Quaternion.Slerp(oldR, finalR, AngleDampening * AngleTimer * Time.deltaTime);
		
		transform.eulerAngles = oldAngle;
		
		CameraCenter = transform.position;
		
		// If MaxZoomOut were 2, walking away at F = 0.5 eases movementZoom toward -1, one unit
		// back along forward; walking toward the camera eases it positive, pulling in.
		if(ForwardMovement > 0){
			movementZoom = Mathf.Lerp(movementZoom, ForwardMovement * -MaxZoomOut, zoomSpeed);
		}else{
			movementZoom = Mathf.Lerp(movementZoom, ForwardMovement * -MaxZoomIn, zoomSpeed);
		}
		offset = FollowOffset;
		
		if(!character.Falling){
			transform.position += transform.right * offset.x + transform.up * offset.y + transform.forward * movementZoom;
		}
		
		transform.position = Vector3.Lerp(oldP, transform.position, MovementDampening * Time.deltaTime);
		
		
		oldAngle = transform.eulerAngles;
		if (oldAngle.x > 180){
			oldAngle.x -= 360;
		}
		Vector3 anglesBeforeInput = oldAngle;
		//Get the camera input from the camera's control button (Right Stick on the Gamepad by default)
		float yawAngle = p.GetAxis(horizontalAxis) * sweepSpeed * Time.deltaTime;
		float pitchAngle = p.GetAxis(verticalAxis) * sweepSpeed * Time.deltaTime;
		
		pitch = Mathf.Clamp(oldAngle.x + pitchAngle, pitchMin, pitchMax);
		oldAngle.x = pitch;
		oldAngle.y += yawAngle;
		
		
		// The difference holds only the pitch left after clamping. RotateAround orbits the camera
		// about the target rather than turning it in place, and roll is then zeroed.
		Vector3 RotDifference = oldAngle - anglesBeforeInput;
		transform.RotateAround(Target.position, transform.up, yawAngle);
		transform.RotateAround(Target.position, transform.right, RotDifference.x);
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
		
		
		oldP = transform.position;
		oldR = transform.rotation;
		
		if(SnapInFrontOfObjects){
			RaycastHit hitinfo = new RaycastHit();
			
			if(Physics.Linecast(Target.transform.position, transform.position, out hitinfo, 1 << 8)){
				transform.position = hitinfo.point + transform.forward;
			}
		}
	}
	
	/// <summary>
	/// Needs a LockOnTarget with a set currentTarget. Places the camera FollowDistance behind the
	/// player on the side away from that target and Height up, then aims a third of the way from
	/// player to target.
	/// </summary>
	public void LockOn(){
		
		Character character = Target.GetComponent<Character>();
		LockOnTarget LockOn = Target.GetComponent<LockOnTarget>();
		
		Quaternion oldR = transform.rotation;
		Vector3 oldLoc = transform.position;
		transform.position = CameraCenter;
		
		float oldPitch = transform.eulerAngles.x;
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, 0);
		
		transform.position = Target.position + (LockOn.currentTarget.transform.position - Target.position).normalized * -FollowDistance + new Vector3(0, 1, 0) * Height;
		
		CameraCenter = transform.position;
		// Nonzero only when the camera sits below the target. For example, 2 units below gives -2,
		// and the camera is raised by 1.
		float HeightDif = Mathf.Min(Vector3.Dot(transform.position - Target.position, new Vector3(0, 1, 0)), 0);
		
		offset = LockOnOffset;
		
		transform.position = transform.position + offset.x * transform.right + offset.y * transform.up + transform.up * -HeightDif * .5f;
		
		transform.LookAt(Target.position + (LockOn.currentTarget.transform.position - Target.position) * .33f);
		
		Quaternion finalR = transform.rotation;
		
		transform.rotation = Quaternion.Slerp(oldR, finalR, AngleDampening * AngleTimer * Time.deltaTime);
		RaycastHit hitinfo = new RaycastHit();
		RaycastHit hitinfo2 = new RaycastHit();
		
		// AngleTimer also scales position damping, so after ResetDamping both position and
		// rotation hold still and then ease back in.
		transform.position = Vector3.Lerp(oldLoc, transform.position, MovementDampening * AngleTimer * Time.deltaTime);
		
		oldP = transform.position;
		OldLocation = oldLoc;
		this.oldR = transform.rotation;
		
		// The linecast starts from the target shifted by the same offsets, and a hit snaps the
		// camera 0.1 units in front.
		if(Physics.Linecast(Target.position + offset.x * transform.right + offset.y * transform.up + transform.up * -HeightDif * .5f, transform.position, out hitinfo, 1 << 8)){
			transform.position = hitinfo.point + transform.forward * .1f;
		}else{
			collisionZoom = 0;
		}
	}
	
	public void ResetDamping(){
		AngleTimer = 0;
	}
	
	/// <summary>
	/// With a negative SpeedPercentage s, zoom rises by zoomSpeed per second, capped at
	/// MaxZoomIn·|s|. Otherwise it falls, floored at -MaxZoomOut·s. A value already past the bound
	/// jumps straight to it.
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
