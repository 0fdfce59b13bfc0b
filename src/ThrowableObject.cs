/*
 * Moves a pickup between three states: interactive (kinematic, tagged Interactive, layer 15), held
 * at a character's grab point, and thrown (physics, hitbox and trails on, layer 14). Interacting
 * picks it up unless it is heavy and the character is hungry. MakeProjectile launches it, and
 * Update counts frames since the throw, returning it to interactive once it has slowed.
 */
using UnityEngine;

public class ThrowableObject : InteractiveObject {
	public DamageHitbox hitbox;
	public Rigidbody rb;
	public Transform Trails;
	public Quaternion Rotation;
	private int Thrown;
	public bool Heavy;
	public AudioClip PickUpSound;
	public AudioClip ThrowSound;
	// Use this for initialization
	public override void Start () {
		hitbox = gameObject.GetComponent<DamageHitbox>();
		rb = gameObject.GetComponent<Rigidbody>();
		Rotation = transform.rotation;
		MakeInteractive();
	}
	
	// Update is called once per frame
	public override void Update () {

		if (transform.parent != null) {
			// Keeps a parented object upright, keeping only yaw.
			transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
		}
		if (Heavy && Player.instance.GetComponent<Player>().IsHungry()) {
			//cant lift
			hoverText = "Too hungry\n to lift heavy objects";
		}else{
			hoverText = "Pick Up";
		}
		// Thrown counts frames since MakeProjectile. After five frames, a speed under 0.5 ends the
		// throw, so slow launch frames are not mistaken for rest.
		if(rb.velocity.magnitude < 0.5f && Thrown > 5) {
			MakeInteractive();
		}else if(Thrown > 0) {
			Thrown += 1;
		}
	}
	public override void OnInteract(Character character) {
		base.OnInteract(character);
		if(PickUpSound != null) {
			character.GetComponent<AudioSource>().PlayOneShot(PickUpSound);
		}
		// For heavy objects the character is read as a Player to check hunger.
		if (!Heavy || !(character as Player).IsHungry()) {
			MakeHeld(character);
		}

	}

	public void MakeProjectile() {
		if(ThrowSound != null && transform.parent != null) {
			GetComponentInParent<AudioSource>().PlayOneShot(ThrowSound);
		}
		tag = "Untagged";
		transform.parent = null;
		hitbox.enabled = true;
		rb.isKinematic = false;
		gameObject.layer = 14;
		rb.useGravity = true;
		Thrown = 1;
		Trails.gameObject.SetActive(true);

	}
	public virtual void Throw() {

	}
	public void MakeInteractive() {
		tag = "Interactive";
		rb.isKinematic = true;
		rb.useGravity = false;
		Thrown = 0;
		hitbox.enabled = false;
		Trails.gameObject.SetActive(false);
		gameObject.layer = 15;
	}
	public void MakeHeld(Character character) {
		transform.parent = character.GrabPoint;
		tag = "Untagged";
		rb.isKinematic = true;
		rb.useGravity = false;
		character.SetHolding(transform);
		character.SetAnimation("PickUpPart2");
		transform.localPosition = new Vector3(0, 0, 0);

	}
}
