/*
 * Sets a Text's font size so that LineCount lines fill the rect height, never going below
 * MinimumFontSize. It is recalculated every frame, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
[ExecuteInEditMode]
public class ScaleText : MonoBehaviour
{
    private Text textBox;
    private RectTransform rect;
    public int LineCount = 6;
    public int MinimumFontSize = 16;
    // Use this for initialization
    void Start ()
    {
        textBox = this.gameObject.GetComponent<Text>();
        rect = this.gameObject.GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update ()
    {

        // Example: a height of 90 with 6 lines gives 15, which is raised to 16.
        textBox.fontSize = Mathf.Max(MinimumFontSize, Mathf.FloorToInt(rect.rect.height / LineCount));


    }
}
