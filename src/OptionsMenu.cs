/*
 * Options screen that fills a resolution dropdown from the display's supported modes and applies
 * resolution, full-screen and mixer volume changes as they are made. Volume buttons step a named
 * mixer parameter and clamp it. BackToStart reads the Music and SoundEffects values and the screen
 * state, writes them to a binary file, then returns to the start screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class OptionsMenu : MonoBehaviour
{
    /// <summary>
    /// VolMax keeps its default of 0, so volume moves between -80 and 0 in steps of 2.5.
    /// </summary>
    private float VolMin = -80, VolMax;
    private float VolumeChangeAmt = 2.5f;
    public AudioMixer group;
    public Dropdown dd;
    public Toggle fullScreenToggle;

    public string StartScreen = "StartScreen";
    public Resolution[] resolutions;
    // Use this for initialization
    void Start()
    {
        resolutions = Screen.resolutions;
        foreach (Resolution r in resolutions)
        {
            // OnResolutionChange indexes resolutions with dd.value, so the options must stay in
            // the same order as this array.
            dd.options.Add(new Dropdown.OptionData(r.ToString()));
        }
        for (int x = 0; x < Screen.resolutions.Length; x++)
        {
            if (Screen.resolutions[x].width == Screen.width && Screen.resolutions[x].height == Screen.height)
            {
                // The entry matching the current window size is chosen; if none matches, dd.value
                // is left unchanged.
                dd.value = x;
                break;
            }
        }
        // The listener is added after dd.value is set, so choosing the starting entry does not
        // change the resolution.
        dd.onValueChanged.AddListener(delegate { OnResolutionChange(); });
        fullScreenToggle.isOn = Screen.fullScreen;

    }
    void Update()
    {

    }

    public void OnResolutionChange()
    {
        Debug.Log("Changing resolution");
        Screen.SetResolution(resolutions[dd.value].width, resolutions[dd.value].height, Screen.fullScreen);
        Debug.Log(Screen.currentResolution.width + "x" + Screen.currentResolution.height);
    }
    public void OnToggle(Toggle t)
    {
        Debug.Log("Changing full screen");
        Screen.fullScreen = t.isOn;
    }
    public void VolumeDown(string GroupName)
    {
        float val;
        group.GetFloat(GroupName, out val);
        // Example: at -80, stepping down gives -82.5, and Max keeps it at -80.
        group.SetFloat(GroupName, Mathf.Max(VolMin, val - VolumeChangeAmt));
    }
    public void VolumeUp(string GroupName)
    {
        float val;
        group.GetFloat(GroupName, out val);
        group.SetFloat(GroupName, Mathf.Min(VolMax, val + VolumeChangeAmt));
    }
    public void BackToStart()
    {
        OptionsSaveData osd = new OptionsSaveData();
        float val;
        group.GetFloat("Music", out val);
        osd.MusicVol = val;
        group.GetFloat("SoundEffects", out val);
        osd.SfxVol = val;

        osd.resolutionWidth = Screen.width;
        osd.resolutionHeight = Screen.height;
        osd.FullScreen = Screen.fullScreen;

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/ThunderKidOptions.sav");
        bf.Serialize(file, osd);
        file.Close();

        GameManager.GoToLevel(StartScreen);

    }
}
