using UnityEngine;

/// <summary>
/// Soft auto-aim: each frame picks the nearest Character on layer 9 within Range and in front
/// (direction dot forward above MinDot).
/// </summary>
public class AutoTarget : MonoBehaviour
{
	public float Range = 20;
	public float MinDot = 0.7f;
	public bool targetting;
	public Transform currentTarget;

	void Update()
	{
		currentTarget = null;
		float best = Range;
		foreach (Collider col in Physics.OverlapSphere(transform.position, Range, 1 << 9))
		{
			Character c = col.GetComponentInParent<Character>();
			Vector3 d = col.transform.position - transform.position;
			if (c != null && c.gameObject != gameObject && d.magnitude <= best && Vector3.Dot(d.normalized, transform.forward) > MinDot)
			{
				best = d.magnitude;
				currentTarget = c.transform;
			}
		}
		targetting = currentTarget != null;
	}
}
