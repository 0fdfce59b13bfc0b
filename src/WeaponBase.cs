/*
 * Runs a per-frame attack state machine for one weapon. SetCurrentAttack either puts an AttackInfo
 * into a wind-up (telegraph) or starts firing at once; Update counts the wind-up down with its
 * charge sounds, fires each ShotPattern's volleys through Fire, then counts the cooldown. Charged
 * attacks stay wound up until Release starts or cancels them. AttackInProgress combines InAttack,
 * InTelegraph and a positive CooldownTimer and blocks new attacks while true. Fire spawns
 * projectiles and configures them by broadcast messages, bending the aim with ApplyAngle and
 * ApplyInaccuracy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponBase : MonoBehaviour {
	/// <summary>
	/// True while the attack winds up; no shots fire while it is set.
	/// </summary>
	public bool InTelegraph;
	/// <summary>
	/// Seconds left in the wind-up, copied from the attack's own TelegraphTimer.
	/// </summary>
	public float TelegraphTimer;

	public bool InAttack;

	/// <summary>
	/// Set to the attack's CoolDown when it begins, but only counted down once neither the wind-up
	/// nor the firing is running.
	/// </summary>
	public float CooldownTimer;

	public bool Automatic;
	/// <summary>
	/// Distance to the player within which an Automatic weapon starts its own attacks.
	/// </summary>
	public float AutomagicRange = 100f;
	/// <summary>
	/// A negative value turns the check off; otherwise automatic attacks start only while the
	/// owner's HP is below it.
	/// </summary>
	public float DamageThreshold = -1f;

	public Character source;

	public AudioSource audioSource;
	/// <summary>
	/// Fallback aim used when no source, character or target direction applies.
	/// </summary>
	protected Vector3 attackDirection;
	public bool attackTowardsTarget;
	public Transform target;
	public AttackInfo CurrentAttack;
	/// <summary>
	/// Muzzle used by patterns whose Source array is empty.
	/// </summary>
	public Transform DefaultSource;
	public AudioClip DefaultShootSound;

	/// <summary>
	/// A muzzle with any of these layers between it and the weapon does not fire.
	/// </summary>
	public LayerMask BlockingLayers;

	// Use this for initialization
	public virtual void Start () {
		InAttack = false;
		InTelegraph = false;

		audioSource = gameObject.GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Everything below is skipped while paused, so all timers freeze.
		if(!GameManager.Paused()){
			// The combo clock runs from the attack's start; a branch pressed inside its window
			// cuts the attack short and starts its NextAttack.
			if(AttackInProgress()){
				CurrentAttack.ComboTimer += Time.deltaTime;
				AttackInfo next = CheckCombo(CurrentAttack);
				if(next != null){
					// All three flags must be cleared first, because SetCurrentAttack ignores
					// calls while AttackInProgress is true.
					InAttack = InTelegraph = false;
					CooldownTimer = 0f;
					SetCurrentAttack(next);
				}
			}
			if(InTelegraph){
				if(TelegraphTimer > 0f){
					TelegraphTimer -= Time.deltaTime;
					// The finish cue plays only on the frame the timer crosses zero; every other
					// wind-up frame, and that frame too when no finish sound is set, goes to the
					// else branch.
					if(TelegraphTimer <= 0f && CurrentAttack.ChargeFinishSound != null){
						if(audioSource != null)
							audioSource.PlayOneShot(CurrentAttack.ChargeFinishSound);

						if(CurrentAttack.TelegraphObject != null && CurrentAttack.TelegraphObject.GetComponent<ParticleSystem>() != null){
							CurrentAttack.TelegraphObject.GetComponent<ParticleSystem>().Emit(90);
						}
					}else{
					
						if(CurrentAttack.ChargeSound != null){
							// ChargeSoundRate works as a repeat timer: when it drains, the sound
							// plays and it refills, so a maximum of 0.5 repeats the sound about
							// every half second.
							if(CurrentAttack.ChargeSoundRate.empty()){
								if(audioSource != null)
									audioSource.PlayOneShot(CurrentAttack.ChargeSound);
								CurrentAttack.ChargeSoundRate.setToMax();
							}

							CurrentAttack.ChargeSoundRate.decrease(Time.deltaTime);
						}
					}
				}
				
				// An attack that NeedsCharge stays wound up after the timer runs out until Release
				// starts it.
				if(TelegraphTimer <= 0f && !CurrentAttack.NeedsCharge){
					InTelegraph = false;

					// Zeroed so the next charge plays its sound on its first frame.
					CurrentAttack.ChargeSoundRate.currentValue = 0;
					if(CurrentAttack.DamageHitbox != null){
						CurrentAttack.DamageHitbox.gameObject.SetActive(true);
						CurrentAttack.DamageHitbox.SendMessage("SetSource", gameObject);
					}
					
					StartAttack();
					InAttack = true;
					
					if(gameObject.GetComponentInChildren<Animator>() != null && CurrentAttack.AttackAnimation != string.Empty){
						gameObject.GetComponentInChildren<Animator> ().Play(CurrentAttack.AttackAnimation);
					}
				}
			}else{
				if(InAttack){
					// Set when any pattern still has volleys left; the attack ends only when every
					// pattern is spent.
					bool STILL_FIRING = false;

					foreach(ShotPattern sp in CurrentAttack.ShotPatterns){
						// A pattern fires when it has volleys left and its timer has run down; the
						// first wait is the pattern's Delay.
						if(sp.VolleyCounter > 0 && sp.VolleyTimer <= 0){

							if(gameObject.GetComponentInChildren<Animator>() != null && CurrentAttack.AttackAnimation != string.Empty && CurrentAttack.AnimOnEachShot){
								gameObject.GetComponentInChildren<Animator> ().Play(CurrentAttack.AttackAnimation);
							}

							if(CurrentAttack.TelegraphObject != null){
								CurrentAttack.TelegraphObject.gameObject.SetActive(false);
							}

							if(CurrentAttack.soundEffect != null){
								GetComponent<AudioSource>().PlayOneShot(CurrentAttack.soundEffect);
							}else if(DefaultShootSound != null){
								GetComponent<AudioSource>().PlayOneShot(DefaultShootSound);
							}
							
							// Aim choice, in order: the muzzle's forward, the character's forward,
							// toward the target, else attackDirection.
							if(sp.Source.Length == 0 && DefaultSource != null){
								if(sp.RestrictDirectionSource)
									Fire(DefaultSource, DefaultSource.forward, sp);
								else if(sp.RestrictDirectionCharacter){
									Fire(DefaultSource, transform.forward, sp);
								}
								else if(attackTowardsTarget && target != null){
									Fire(DefaultSource, (target.transform.position-DefaultSource.transform.position).normalized, sp);
								}
								else
									Fire(DefaultSource, attackDirection, sp );
							}

							if(sp.CycleSources && sp.Source.Length > 0){
								// Each volley uses one source in turn: with VolleyAmt 5 and two
								// sources the counter runs 5 to 1, giving indices 0, 1, 0, 1, 0.
								int sourceIndex = (sp.VolleyAmt-sp.VolleyCounter)%sp.Source.Length;

								Transform sourceSelected = sp.Source[sourceIndex];
								if(sp.RestrictDirectionSource)
									Fire(sourceSelected, sourceSelected.forward, sp);
								else if(sp.RestrictDirectionCharacter){
									Fire(sourceSelected, transform.forward, sp);
								}
								else if(attackTowardsTarget && target != null){
									Fire(sourceSelected, (target.transform.position-sourceSelected.transform.position).normalized, sp);
								}
								else
									Fire(sourceSelected, attackDirection, sp );
								
							}else{
								// Without cycling, every source fires on each volley.
								foreach(Transform source in sp.Source){
									if(sp.RestrictDirectionSource)
										Fire(source, source.forward, sp);
									else if(sp.RestrictDirectionCharacter){
										Fire(source, transform.forward, sp);
									}
									else if(attackTowardsTarget && target != null){
										Fire(source, (target.transform.position-source.transform.position).normalized, sp);
									}
									else
										Fire(source, attackDirection, sp );
								}
							}

							// Once the counter reaches zero the pattern stops counting toward
							// STILL_FIRING.
							sp.VolleyCounter--;
							//Queue up the next volley
							if(sp.VolleyCounter > 0){
								STILL_FIRING = true;
								sp.VolleyTimer = sp.VolleyRate;
							}
						}else{
							// A pattern still waiting keeps the attack alive while its timer
							// counts down.
							if(sp.VolleyCounter > 0){
								STILL_FIRING = true;
							}
							sp.VolleyTimer -= Time.deltaTime;
						}
					}

					if(!STILL_FIRING){
						EndAttack();
					}
				}else{
					// The damage hitbox is switched off on the frame the cooldown expires.
					if(CooldownTimer > 0f){
						CooldownTimer -= Time.deltaTime;
						if(CooldownTimer <= 0f && CurrentAttack.DamageHitbox != null){
							CurrentAttack.DamageHitbox.gameObject.SetActive(false);
						}
					}
					// New attacks wait for this timer to reach zero.
					if(CurrentAttack.AttackTimer > 0f){
						CurrentAttack.AttackTimer -= Time.deltaTime;
					}

					// BeginAttack has no effect while the cooldown still runs, since
					// SetCurrentAttack ignores it.
					if(Automatic && Vector3.Distance(transform.position, Player.instance.position) < AutomagicRange && CurrentAttack.AttackTimer <= 0f){
						if(DamageThreshold < 0f || source.HP.currentValue < DamageThreshold)
							BeginAttack();
					}
				}
			}
		}
	}

	/// <summary>
	/// Empty hook; does nothing unless a subclass overrides it.
	/// </summary>
	public virtual void HoldAttack(Vector3 direction){

	}

	public virtual void Attack(Vector3 direction){

	}

	public virtual void Attack(Transform target){
		
	}

	/// <summary>
	/// Ignored while an attack, wind-up or cooldown is running, so callers must clear those first,
	/// as the combo path does.
	/// </summary>
	public virtual void SetCurrentAttack(AttackInfo attack){
		if(!AttackInProgress()){
			CurrentAttack = attack;
			// Combo windows are measured from this moment.
			CurrentAttack.ComboTimer = 0f;
			
			if(CurrentAttack.TelegraphTimer > 0f){
				// The wind-up sound and lunge happen only on entering the wind-up, not when an
				// attack is set again during one.
				if(!InTelegraph){
					if(attack.telegraphSound != null){
						GetComponent<AudioSource>().PlayOneShot(attack.telegraphSound);
					}
					
					if(gameObject.GetComponent<Character>() != null && attack.TelegraphMovement.StartForce != 0f){
						gameObject.GetComponent<Character>().AddEnvelope(new MovementEnvelope(transform.forward, attack.TelegraphMovement));
					}
				}
				InTelegraph = true;
				if(CurrentAttack.TelegraphObject != null){
					CurrentAttack.TelegraphObject.gameObject.SetActive(true);
				}
				
				TelegraphTimer = CurrentAttack.TelegraphTimer;
				
				if(gameObject.GetComponentInChildren<Animator>() != null && CurrentAttack.TelegraphAnimation != string.Empty){
					gameObject.GetComponentInChildren<Animator> ().CrossFade(CurrentAttack.TelegraphAnimation,0.25f);
				}
			}else{
				
				// With no wind-up the attack fires at once.
				if(CurrentAttack.DamageHitbox != null){
					CurrentAttack.DamageHitbox.gameObject.SetActive(true);
					CurrentAttack.DamageHitbox.gameObject.SendMessage("SetSource", gameObject);
				}
				StartAttack();
				InAttack = true;
				
				//Play sound
				if(audioSource != null){
					audioSource.Play();
				}
			}
			// Set here, but Update counts it down only after firing ends.
			CooldownTimer = CurrentAttack.CoolDown;
			
			// Every pattern restarts with its full volley count and its initial delay.
			foreach(ShotPattern sp in CurrentAttack.ShotPatterns){
				sp.VolleyCounter = sp.VolleyAmt;
				sp.VolleyTimer = sp.Delay;
			}
		}
	}

	public virtual void StartAttack(){
		// Callers clear InTelegraph before calling, so the attack lunge applies as firing begins.
		if(!InTelegraph && gameObject.GetComponent<Character>() != null && CurrentAttack.AttackMovement.StartForce != 0f){
			gameObject.GetComponent<Character>().AddEnvelope(new MovementEnvelope(transform.forward, CurrentAttack.AttackMovement));
		}

		if(CurrentAttack.HasDamageHitbox){
			CurrentAttack.DamageHitbox.gameObject.SetActive(true);
			CurrentAttack.DamageHitbox.gameObject.SendMessage("SetSource", gameObject);
		}
	}
	
	/// <summary>
	/// Only charged attacks react: a full charge fires, an early release cancels with the cooldown
	/// zeroed so a new attack can start at once.
	/// </summary>
	public virtual void Release(){
		
		if(CurrentAttack.NeedsCharge){
			
			if(TelegraphTimer <= 0f){
				InTelegraph = false;
				if(CurrentAttack.DamageHitbox != null){
					CurrentAttack.DamageHitbox.gameObject.SetActive(true);
					CurrentAttack.DamageHitbox.gameObject.SendMessage("SetSource", gameObject);
				}
				StartAttack();
				InAttack = true;
				
				if(gameObject.GetComponentInChildren<Animator>() != null && CurrentAttack.AttackAnimation != string.Empty){
					gameObject.GetComponentInChildren<Animator> ().Play(CurrentAttack.AttackAnimation);
				}
				CurrentAttack.ChargeSoundRate.currentValue = 0;
			}else{
				//Cancel the attack
				Debug.Log("end charge");
				CurrentAttack.ChargeSoundRate.currentValue = 0;
				InTelegraph = false;
				InAttack = false;

				CooldownTimer = 0;
				
				if(gameObject.GetComponentInChildren<Animator>() != null && CurrentAttack.ChargeRevertAnimation != string.Empty){
					gameObject.GetComponentInChildren<Animator> ().Play(CurrentAttack.ChargeRevertAnimation);
				}
			}
		}
	}
	
	public bool AttackInProgress(){
		return InAttack || InTelegraph || CooldownTimer > 0f;
	}

	/// <summary>
	/// Aims at the player and restarts CurrentAttack; returns true whether or not SetCurrentAttack
	/// accepted it.
	/// </summary>
	public virtual bool BeginAttack(){
		target = Player.instance;
		attackTowardsTarget = true;
		SetCurrentAttack(CurrentAttack);
		return true;
	}

	/// <summary>
	/// Clearing InAttack moves Update on to the cooldown branch.
	/// </summary>
	public virtual void EndAttack(){
		InAttack = false;
		CurrentAttack.AttackTimer = 0f;
	}

	public void Fire(Transform location, Vector3 direction, ShotPattern attack){
		float speed = attack.ProjectileSpeed;
		// The line starts slightly above the weapon's pivot and ends at the muzzle.
		if(Physics.Linecast(transform.position+Vector3.up*0.1f, location.position, (int)BlockingLayers))
			return;

		// Shots are dropped when the weapon is more than 200 ahead of or 20 behind the player
		// along z; with the player at z 100, only z 80 to 300 fires.
		if(Player.instance != null){
			if(transform.position.z > Player.instance.transform.position.z+200f ||
			  transform.position.z < Player.instance.transform.position.z-20f){
				return;
			}
		}

		if(attack.MuzzleFlash != null){
			GameObject mz = Instantiate(attack.MuzzleFlash, location.position, Quaternion.identity).gameObject;
			mz.transform.LookAt(mz.transform.position+direction);
		}

		// One projectile per entry of AttackDirections; with a speed range each draws its own
		// speed between ProjectileSpeed and ProjectileSpeed plus the range.
		for( int i = 0; i < attack.AttackDirections.Length; ++i){
			
			//Slight random difference in projectile speed if given a range.
			if(attack.ProjectileSpeedRange > 0f)
				speed = attack.ProjectileSpeed+attack.ProjectileSpeedRange*Random.value;
			
			// Spawn point is moved randomly within plus or minus PositionInaccuracy along the
			// muzzle's right and up axes.
			Vector2 Offset = new Vector2(Random.Range(-attack.PositionInaccuracy.x, attack.PositionInaccuracy.x),Random.Range(-attack.PositionInaccuracy.y, attack.PositionInaccuracy.y));
			
			GameObject obj;
			obj = Instantiate(attack.ProjectileType, location.position+Offset.x*location.right+Offset.y*location.up, Quaternion.identity).gameObject;
			obj.BroadcastMessage("setTrajectory", ApplyInaccuracy(ApplyAngle(direction, attack.AttackDirections[i]), attack.Inaccuracy)*speed);
			obj.BroadcastMessage("SetSource", gameObject);
			obj.BroadcastMessage("SetLocationSource", location);

			// Lifetime is divided by speed, so it acts as a distance: 50 at speed 25 gives 2
			// seconds.
			if(attack.ProjectileLifetime > 0f)
				obj.BroadcastMessage("setLife", attack.ProjectileLifetime/speed);
			
			obj.BroadcastMessage("setKnockback", attack.ProjectileKnockback);	
		}
	}

	/// <summary>
	/// Returns the first branch whose window strictly contains ComboTimer and whose button was
	/// pressed this frame, or null; a window of 0.2 to 0.5 matches a press at 0.3.
	/// </summary>
	public AttackInfo CheckCombo(AttackInfo currentAttack){
		foreach(ComboWindow window in currentAttack.ComboBranches){
			if(currentAttack.ComboTimer > window.WindowStart &&
			   currentAttack.ComboTimer < window.WindowEnd &&
			   Input.GetButtonDown(window.InputButton)){
				return window.NextAttack;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A random point in the unit circle scales two rotations, so SpreadCone of 10 by 5 bends the
	/// aim by up to plus or minus 10 and 5 degrees about the two axes ApplyAngle uses.
	/// </summary>
	public Vector3 ApplyInaccuracy(Vector3 direction, Vector2 SpreadCone){
		Vector2 onUnitCircle = Random.insideUnitCircle;
		
		Vector3 vcUnit = Quaternion.Euler(0,90, 0)*direction;   
		Vector3 xAxisRelativeCone = Quaternion.AngleAxis(onUnitCircle.y * SpreadCone.y, vcUnit) * direction;
		vcUnit = Quaternion.AngleAxis(90, vcUnit ) * direction;
		xAxisRelativeCone = Quaternion.AngleAxis(onUnitCircle.x * SpreadCone.x, vcUnit ) * xAxisRelativeCone;
		
		return xAxisRelativeCone;
	}


	/// <summary>
	/// Rotates by angle.y about the direction turned 90 degrees around world up, then by angle.x
	/// about a second axis made by turning the direction 90 degrees around the first.
	/// </summary>
	public Vector3 ApplyAngle(Vector3 direction, Vector2 angle){
		Vector3 vcUnit = Quaternion.Euler(0,90, 0)*direction;   
		Vector3 xAxisRelativeCone = Quaternion.AngleAxis(angle.y, vcUnit) * direction;
		vcUnit = Quaternion.AngleAxis(90, vcUnit ) * direction;
		xAxisRelativeCone = Quaternion.AngleAxis(angle.x, vcUnit ) * xAxisRelativeCone;
		
		return xAxisRelativeCone;
	}
}
