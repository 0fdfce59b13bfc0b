using UnityEngine;

/// <summary>
/// A pickup on a trigger tagged "PowerUp"; the player applies it and destroys it if it was used.
/// For KEY, Amount is the key slot (0 to 9).
/// </summary>
public class PowerUp : MonoBehaviour
{
	public POWERUPTYPE Type;
	public float Amount = 1;
	public AudioClip PickUpSound;
	public Transform PickUpEffect;
}
