using UnityEngine;
using UnityEngine.UI;
public class VictoryText : MonoBehaviour
{
    /// <summary>
    /// Instance is the most recently awakened copy.
    /// </summary>
    public static VictoryText Instance;
    private float YSize;
    private RectTransform t;

    public float Velocity = 40;
    public float Gravity = 40;
    public float GoalY = 0.45f;

    // Use this for initialization
    void Awake ()
    {
        Instance = this;

        t = GetComponent<RectTransform>();
        // Height in anchor units, kept so the box keeps its size when snapped.
        YSize = t.anchorMax.y - t.anchorMin.y;
        // Starts disabled, so the drop plays only after something enables it.
        this.enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // A positive Velocity moves the text down, and Gravity speeds the fall up over time.
        Velocity += Gravity * Time.deltaTime;
        t.anchorMax = t.anchorMax - new Vector2(0, Velocity * Time.deltaTime); //velocity * delta time to make linear
        t.anchorMin = t.anchorMin - new Vector2(0, Velocity * Time.deltaTime); //velocity * delta time to make linear
        if (t.anchorMax.y < GoalY)
        {
            // Each landing sends it back up at half speed, for example 40 becomes -20. It stops
            // once a landing is at 0.3 or slower.
            if(Velocity > 0.3f)
                Velocity = -(Velocity / 2f);
            else
            {
                Velocity = 0;
            }
            t.anchorMax = new Vector2(t.anchorMax.x, GoalY); //snap to the final text position
            t.anchorMin = new Vector2(t.anchorMin.x, GoalY - YSize); //snap to the final text position
        }
    }
}
