using UnityEngine;

/// <summary>
/// A push an attack gives its owner: it starts at StartForce along a direction and loses Decay
/// per second until it reaches zero.
/// </summary>
[System.Serializable]
public class MovementEnvelope
{
	public float StartForce;
	public float Decay = 100;
	[HideInInspector]
	public Vector3 Direction;
	[HideInInspector]
	public float Force;

	public MovementEnvelope()
	{
	}

	/// <summary>
	/// A live copy of the template, aimed along direction.
	/// </summary>
	public MovementEnvelope(Vector3 direction, MovementEnvelope template)
	{
		StartForce = template.StartForce;
		Decay = template.Decay;
		Direction = direction.normalized;
		Force = StartForce;
	}

	public Vector3 GetDirection()
	{
		return Direction * Force;
	}

	/// <summary>
	/// Steps the envelope; false once it is spent.
	/// </summary>
	public bool UpdateEnvelope()
	{
		Force = Mathf.Max(Force - Decay * Time.deltaTime, 0);
		return Force > 0;
	}
}
