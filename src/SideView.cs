/*
 * Keeps a camera in the Update loop a fixed world distance behind the target along -Z, plus
 * PreRotationOffset. It aims the camera at the target, adds the inherited offset and, unless
 * GConsts.PixelSnap is -1, rounds the position to a grid of that size.
 */
using UnityEngine;

/// <summary>
/// Side view camera for use with thirdperson move controller.
/// </summary>
public class SideView : CameraBase {
	
	public float movementZoom = 0f;
	public float collisionZoom;
	
	public Vector3 aimLocation;
	

	public float Height = 8;
	
	public float zoomSpeed = 5f;
	
	public Vector3 AimOffset = new Vector3(1, 0, 0);
	public float AimDistance = 2;
	
	public bool followPlayerRotation = true;
	public bool controlPlayer = true;
	
	public Vector3 PreRotationOffset = new Vector3();


	// Use this for initialization
	void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		base.Update();
		Character character = Target.GetComponent<Character>();
		
		if(followPlayerRotation){
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, Target.rotation.eulerAngles.y, transform.eulerAngles.z);
		}
		
		transform.position = Target.position + new Vector3(0, 0, -FollowDistance) + PreRotationOffset;
		
		transform.LookAt(Target.position);
		
		transform.position += offset;
		
		if(GConsts.PixelSnap != -1){
			// Each axis is rounded to the nearest multiple: with PixelSnap 0.5, x = 1.3 gives
			// Round(2.6) = 3, so x becomes 1.5.
			transform.position = new Vector3((Mathf.Round(transform.position.x / GConsts.PixelSnap) * GConsts.PixelSnap), (Mathf.Round(transform.position.y / GConsts.PixelSnap) * GConsts.PixelSnap), (Mathf.Round(transform.position.z / GConsts.PixelSnap) * GConsts.PixelSnap));
		}
	}
	
}
