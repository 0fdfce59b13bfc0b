/*
 * Draws a meter as a row of pip images, one per unit of its base value. The pips are rebuilt
 * whenever the base value and pip count differ, and each frame every pip is set full or empty
 * against the current value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class HealthBar : MonoBehaviour {
    public Transform PipObject;
    public Sprite FullPip;
    public Sprite EmptyPip;
    public Meter Source;
    public List<Image> Pips = new List<Image>();
    public int OldHealth;
    public Vector2 PipSize = new Vector2(16, 32);
    // Use this for initialization
    void Start () {
        SetMeter(Player.instance.GetComponent<Character>().HP);
	}
    public void SetMeter(Meter m) {
        Source = m;
        ResetPips();
    }
    /// <summary>
    /// Destroys the old pips before creating baseValue new ones under this transform; for example,
    /// base 5 gives five pips.
    /// </summary>
    public void ResetPips() {
        foreach (Image i in Pips) {
            Destroy(i.gameObject);
        }
        Pips = new List<Image>();
        for (int i = 0; i < Source.baseValue; i++) {            
            Transform t = Instantiate(PipObject);
            t.SetParent(transform);            
            Pips.Add(t.GetComponent<Image>());
        }
    }
	// Update is called once per frame
	void Update () {
	    if (Source.baseValue != Pips.Count) {
            ResetPips();
        }
        for (int i = 0; i < Pips.Count; i++) {
            Pips[i].GetComponent<RectTransform>().sizeDelta = PipSize;
            if (i < Source.currentValue) {
                Pips[i].sprite = FullPip;
                // A partial last unit shrinks its pip's height; for example, current 2.5 makes pip
                // 2 a full sprite sized 16 by 16.
                if (Source.currentValue-i < 1) {
                    Pips[i].sprite = FullPip;
                    Pips[i].GetComponent<RectTransform>().sizeDelta = new Vector2(16, (Source.currentValue - i) * 32);
                    UnityEngine.Debug.Log("Fraction value");
                }
            } else {
                Pips[i].sprite = EmptyPip;
            }
        }
	}
}
