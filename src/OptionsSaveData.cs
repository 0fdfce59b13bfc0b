/// <summary>
/// The options file: mixer volumes in dB, resolution and full screen.
/// </summary>
[System.Serializable]
public class OptionsSaveData {
	public float MusicVol;
	public float SfxVol;
	public int resolutionWidth;
	public int resolutionHeight;
	public bool FullScreen;
}
