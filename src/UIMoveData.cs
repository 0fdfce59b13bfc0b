/*
 * Holds start, end and relative start positions, an arrival counter starting at 1, a rate and a
 * target RectTransform.
 */
using UnityEngine;

[System.Serializable]
public class UIMoveData {

	public Vector3 StartPosition, EndPosition, RelativeStartPosition;
	public float ArrivalCounter = 1, ArrivalRate;
	public RectTransform Target;

	public UIMoveData(){
	}

}
