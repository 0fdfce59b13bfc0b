using UnityEngine;

public class FadeTexture : MonoBehaviour {
	public float Delay;
	public float Rate = 1f;
	private float fadeValue = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Delay > 0f){
			Delay -= Time.deltaTime;
		}else{
			// Alpha keeps going down past zero and the object is never removed here.
			fadeValue -= Rate*Time.deltaTime;
			Color c = GetComponent<Renderer>().material.color;
			GetComponent<Renderer>().material.color = new Color(c.r, c.g, c.b, fadeValue);
		}
	}
}
