using UnityEngine;

public class Marquee : MonoBehaviour {
  public Vector2 Speed = new Vector2(10,0);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Reading material gives this renderer its own copy. Speed (10,0) adds 10 to the x offset
        // each second.
        gameObject.GetComponent<Renderer>().material.mainTextureOffset =
            new Vector2(gameObject.GetComponent<Renderer>().material.mainTextureOffset.x + (Speed.x * Time.deltaTime),
                        gameObject.GetComponent<Renderer>().material.mainTextureOffset.y + (Speed.y * Time.deltaTime));
	}
}
