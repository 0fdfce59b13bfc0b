/*
 * Stretches its Image over the whole scene Canvas and fades it from clear to black over about one
 * second.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour {
	
	Image fill;
	float counter;

	// Use this for initialization
	void Start () {
		fill = GetComponent<Image>();
		transform.SetParent(Object.FindObjectOfType<Canvas>().transform);
		
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		
		// Anchors at the corners plus a zero sizeDelta make the rect fill its new parent exactly.
		rt.anchorMin = new Vector2(0,0);
		rt.anchorMax = new Vector2(1,1);
		rt.sizeDelta = Vector2.zero;
	}
	
	// Update is called once per frame
	void Update () {
		fill.color = new Color(0,0,0,counter);
		// The alpha is 0 on the first frame and rises by frame time until it reaches 1.
		if(counter < 1f){
			counter += Time.deltaTime;
		}
	}
}
