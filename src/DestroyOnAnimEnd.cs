/*
 * Destroys its object animationTime seconds after the coroutine started from Update begins.
 */
using UnityEngine;
using System.Collections;

public class DestroyOnAnimEnd : MonoBehaviour {

	public float animationTime = 0.667F;

	IEnumerator KillOnAnimationEnd()
	{

		yield return new WaitForSeconds(animationTime);
		Destroy (gameObject);
	}

	// Update is called once per frame
	void Update () {
		StartCoroutine(KillOnAnimationEnd());
	}
}
