/*
 * Shows and steps one mixer parameter. The buttons move it by 2.5 within -40 to 10 and play an
 * optional click, while Update resizes the bar from the current value.
 */
using UnityEngine;
using UnityEngine.Audio;
public class VolumeBar : MonoBehaviour
{
    private float MinValue = -40, MaxValue = 10;
    private float VolumeChangeAmt = 2.5f;
    public AudioMixer group;
    public RectTransform bar;
    public string GroupName;
    public AudioClip ButtonSfx;

	
	// Update is called once per frame
	void Update ()
    {
        float value;
        group.GetFloat(GroupName, out value);
        // The bar width is 1 - value/-40, so -40 gives 0, 0 gives 1 and 10 gives 1.25.
        bar.anchorMax = new Vector2(1 - (value / MinValue), 1);
	}
    public void VolumeDown()
    {
        float val;
        group.GetFloat(GroupName, out val);
        group.SetFloat(GroupName, Mathf.Max(MinValue, val - VolumeChangeAmt));
        if (ButtonSfx != null)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSfx);
        }
    }
    public void VolumeUp()
    {
        float val;
        group.GetFloat(GroupName, out val);
        group.SetFloat(GroupName, Mathf.Min(MaxValue, val + VolumeChangeAmt));
        if (ButtonSfx != null)
        {
            GetComponent<AudioSource>().PlayOneShot(ButtonSfx);
        }
    }
}
