using UnityEngine;
using Rewired;

public class ShootForward : MonoBehaviour {
	public string ShootButton = "Shoot";
	public string ShootButton2 = "SecondaryFire";
	private Rewired.Player p;
	
	public float PreviousHold = 0f;
	
	public float RecentlyShot = 0;
	
	public bool WaitForNewPress = false;
	
	public Character source;
	
	private void Awake(){
		p = ReInput.players.GetPlayer(0);
	}
	
	// Use this for initialization
	void Start () {
		source = gameObject.GetComponent<Character>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!GameManager.Paused()){
			if(RecentlyShot > 0){
				RecentlyShot -= Time.deltaTime;
			}
			
			// Treats the trigger axis as pressed above 0.5. This branch doesn't set
			// WaitForNewPress, so holding fires every frame.
			if(p.GetAxis(ShootButton) > .5f && !WaitForNewPress){
				
				if(!gameObject.GetComponent<Gun>().AttackInProgress() && gameObject.GetComponent<Gun>().CurrentGun.PointGun){
					// Marks a pointed shot for two seconds, but only when no attack is already
					// running.
					RecentlyShot = 2;
				}
				gameObject.GetComponent<Gun>().Attack(transform.forward, 0);
				
			}else if (p.GetAxis(ShootButton) < .5f){
				WaitForNewPress = false;
				// Letting go ends a charge: it fires if charged, else it is cancelled.
				if(PreviousHold > .5f && gameObject.GetComponent<Gun>().InTelegraph)
					gameObject.GetComponent<Gun>().Release(0);
			}
			PreviousHold = p.GetAxis(ShootButton);
		}
	}
}
