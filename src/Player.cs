using UnityEngine;

public class Player : Character {
	public static Transform instance;
	public static float Multiplier = 1;
	public static int Score;
	public static float ComboTimer;
	public static float ComboTime = 10;

	public Transform PushBlock;
	private bool JustDashed;

	public AudioClip HungerSound;
	public float HungerSoundRate;
	private float HungerSoundCounter;
	public float EnergyLossRate = 0.5f;

	
	void Awake () {
		instance = this.transform;


		//Move to checkpoint
		HP.setToMax();
		if(GameManager.CheckpointActive)
		{
			Debug.Log("CheckpointActive on player");
			transform.position = GameManager.CheckpointLocation;
			Camera.main.GetComponent<FixedRelativeCamera>().RelativeCenter = GameManager.CheckpointCameraRelativePosition;
			Camera.main.GetComponent<FixedRelativeCamera>().NewCenter = GameManager.CheckpointCameraRelativePosition;
		}

		//Setup
		controller = gameObject.GetComponent<CharacterController>();
		animator = gameObject.GetComponentInChildren<SpriteAnimator>();

		if (pathfinding!=null)
			Debug.Log("setting path");

		GameManager.CheckpointActive = false;
		GameManager.Save();
	}

	public override void Update(){
		base.Update();

		if(GetComponent<ShootForward>().RecentlyShot > 0)
		{
			GetComponentInChildren<Animator>().SetBool("PointingGun",true);
		}else{
			GetComponentInChildren<Animator>().SetBool("PointingGun",false);
		}
	}

    public override void StartDash(Vector3 dir)
    {
        base.StartDash(dir);
    }

	public override void ActionUpdate () {
		base.ActionUpdate();
        if(isGrounded)
		{ 
			Camera.main.SendMessage("SetCenterY",transform.position.y);
		}
		#if !UNITY_WEBPLAYER
		Cursor.lockState = CursorLockMode.Locked;
		Cursor.visible = false;
		#endif
		if (Multiplier > 1)
		{
			ComboTimer-=Time.deltaTime;
			if(ComboTimer <= 0)
			{
				Multiplier = 1;
			}
		}
		if(IsHungry() && HungerSound != null){
			HungerSoundCounter-=Time.deltaTime;
			if(HungerSoundCounter <= 0)
			{
				GetComponent<AudioSource>().PlayOneShot(HungerSound);

				HungerSoundCounter +=HungerSoundRate;
			}
		}
	}

	public override void OnTriggerEnter(Collider other)
	{
		if(other.tag == "PowerUp")
		{
			if(ApplyPowerup(other.GetComponent<PowerUp>()))
				Destroy(other.gameObject);
		}

		if(other.tag == "Indoors")
		{
			Camera.main.SendMessage("SetDistance",16f);
		}
		if(other.tag == "Swamp"){
			InSwamp = true;
			verticalSpeed = 0;
		}
        base.OnTriggerEnter(other);
    }

	void OnTriggerExit(Collider other)
	{
		if(other.tag == "Indoors")
		{
			Camera.main.SendMessage("ResetDistance");
		}
		if(other.tag == "Swamp"){
			InSwamp = false;
		}
	}

	public static void AddScore(int s)
	{
		Score+= (int)Mathf.Floor(s*Multiplier);
		Multiplier = Mathf.Min(Multiplier+.1f,9.9f);
		ComboTimer = ComboTime;// Multiplier is indicator of combo for now
	}

	public override void TakeDamage(Damager source)
	{
		base.TakeDamage(source);
		Multiplier = 1;
		ComboTimer = 0;
	}


    public override void LateUpdate()
    {
    }

    public override void OnControllerColliderHit(ControllerColliderHit hit)
	{
		base.OnControllerColliderHit(hit);
		if(hit.gameObject.tag == "Push")
		{
			Rigidbody body = hit.collider.attachedRigidbody;
            if (hit.moveDirection.y < -0.3f)
            {
                return;
            }
            if(Vector3.Dot(hit.moveDirection,-hit.normal) > 0.8)
            {
                if(Mathf.Abs(hit.normal.x) > Mathf.Abs(hit.normal.z))
                {
                    transform.position =
                    new Vector3(transform.position.x,transform.position.y,hit.gameObject.transform.position.z);
                }else
                {
                    transform.position =
                    new Vector3(hit.gameObject.transform.position.x,transform.position.y,transform.position.z);
                }
                WalkMovement = new Vector3(0,0,0);

                GetComponent<CharacterController>().enabled = false;
                transform.SetParent(hit.gameObject.transform);
                hit.gameObject.SendMessage("SetPlayerPosition",transform.localPosition);
                hit.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                hit.gameObject.GetComponent<PushBlock>().player=this.transform;
                gameObject.GetComponent<ControlSwitcher>().OutsideControl = true;
                gameObject.GetComponent<ControlSwitcher>().DeactivateAll();
                transform.LookAt(transform.position- hit.normal);

            }else
            {
                
                hit.collider.transform.SetParent(null);
                
            }


		}
	}

	public void LoadPlayerStats()
	{
		transform.position = GameManager.CheckpointLocation;
		GameManager.CheckpointActive = false;

	}

	public override void UpdateAnimationVariables()
	{
		base.UpdateAnimationVariables();

		Animator a = GetComponentInChildren<Animator>();
		a.SetBool("Holding",Holding);
	}

	public void Rest()
	{
		HP.setToMax();
		Energy.setToMax();
		GameManager.CheckpointActive = true;

		GameManager.Save();
		GameManager.ResetLevel();
	}
	public bool IsHungry()
	{
		return Energy.currentValue < HungerLevel;
	}


	public override void Destruction()
	{
		SetAnimation("Death");
		enabled=false;
		GetComponent<ShootForward>().enabled=false;
		GetComponent<FeedbackEffects>().enabled=false;
		gameObject.AddComponent<GameOverTimer>();
	}

	public void SetInMysteriousPlace(Vector3 ResetLocation)
	{
		MysteriousPlaceResetLocation = ResetLocation;
		HallucinationManager.InMysteriousPlace = true;
	}
	public void SetOutMysteriousPlace()
	{
		HallucinationManager.InMysteriousPlace = false;
	}
	public override void land()
    {
        base.land();
        if(JustDashed && IsHungry())
        {
            SetAnimation("Tired");
            Freeze(1); // freeze dashing end on land
            WalkMovement = Vector3.zero;
            JustDashed = false;
        }
    }
	public override void EndDash()
    {
        base.EndDash();
        if (IsHungry())
        {
            if (isGrounded)
            {
                SetAnimation("Tired");
                Freeze(1.3f);
                WalkMovement = Vector3.zero;
            }
            else
            {
                JustDashed = true;
            }
        }
    }
	public override float GetCurrentMaxSpeed()
    {
        float ret = base.GetCurrentMaxSpeed();
        if (InSwamp) {
            return ret*0.3f;
        }
        return ret;
    }
	public override float GetGravity()
    {
        float ret = base.GetGravity();
        if (InSwamp) {
            return ret*0.1f;
        }
        return ret;
    }
	public override bool IsGrounded()
    {
        if (InSwamp) {
            return true;
        }
        return base.IsGrounded();
    }
	public override float GetMaxVerticalSpeed()
    {
        float ret = base.GetMaxVerticalSpeed();
        if (InSwamp) {
            return ret*0.1f;
        }
        return ret;
    }
}
