/*
 * Sizes its rect to the largest whole multiple of ScaleInterval that fits in its parent.
 */
using UnityEngine;

public class GraduatedScale : MonoBehaviour {
	
	public Vector2 ScaleInterval;

	RectTransform container;
	RectTransform rt;

	// Use this for initialization
	void Start () {
		container = transform.parent.GetComponent<RectTransform>();
		rt = GetComponent<RectTransform>();
		
		// For example, a 250 by 130 parent with a 40 by 30 interval gives min(6, 4) = 4, so the
		// size becomes 160 by 120.
		int scaling = Mathf.Min(Mathf.FloorToInt(container.rect.size.x/ScaleInterval.x),Mathf.FloorToInt(container.rect.size.y/ScaleInterval.y));
		rt.sizeDelta = ScaleInterval*scaling;
	}
	
	// Update is called once per frame
	void Update () {
		// Recomputed each frame so the size follows changes to the parent.
		int scaling = Mathf.Min(Mathf.FloorToInt(container.rect.size.x/ScaleInterval.x),Mathf.FloorToInt(container.rect.size.y/ScaleInterval.y));
		rt.sizeDelta = ScaleInterval*scaling;
	}
}
