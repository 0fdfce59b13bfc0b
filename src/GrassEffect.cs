/*
 * Flattens and shakes a grass patch while a collider is inside its trigger, and lets it recover
 * after the collider leaves. Trigger events set dir, and Update moves progress toward 0 or 1 and
 * derives the scale and a random jiggle of VisualObject from it.
 */
using UnityEngine;

public class GrassEffect : MonoBehaviour {
    
    public float ShakeMag = 0.3f;
    public float Magnitude = 0.2f;
    public float CompressSpeed = 3f;

    float dir;
    float progress = 0f;

    Collider c;
    Vector3 StartScale;

    public Transform VisualObject;


    void Start()
    {
        c = gameObject.GetComponent<Collider>();
        StartScale = transform.localScale;
    }

    void Update()
    {
        if (Vector3.Distance(transform.position, Player.instance.transform.position) < 100)
            c.enabled = true;
        else
            c.enabled = false;

        if (dir != 0)
            progress = Mathf.Clamp(progress + (dir * CompressSpeed * Time.deltaTime),0f,1f);

        if (progress > 0)
        {
            // With Magnitude 0.2, full progress lowers the y scale by 0.2 from its start.
            transform.localScale = StartScale - new Vector3(0f, progress * Magnitude, 0f);

            if (progress < 1f)
                VisualObject.localPosition = new Vector3(
                    Random.Range(-ShakeMag,ShakeMag), 
                    0f,
                    Random.Range(-ShakeMag, ShakeMag)
                );


        }
    }

    void OnTriggerEnter(Collider other)
    {
        dir = 1f;
    }

    void OnTriggerExit(Collider other)
    {
        dir = -1f;
    }
}
