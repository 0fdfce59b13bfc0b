/*
 * Distorts fog colour, fog density, camera field of view and skybox according to the static
 * HallucinationLevel. When the level returns to 0, it restores the values captured in Awake.
 * Update calls UpdateHallucinations every frame while the level is positive, and the density
 * oscillation applies only from level 2. The captured defaults are static, so ResetEffects works
 * from static callers but uses whatever the most recent Awake stored.
 */
using UnityEngine;

public class HallucinationManager : MonoBehaviour
{
    public float FogDensityOscRate = 1;
    public float FogDensityOscMag = 0.3f;
    public float FogDensityMult = 1.1f;
    public float FOVMult = 1.2f;
    public float FOVOscRate = 0.5f;
    public float FOVOscmag = 20;
    public Color ColorChange;
    public Material SkyboxChange;
    float DensityCounter = 0;
    float FOVCounter = 0;
    public static int HallucinationLevel = 0;
    public int TestStart = 0;
    static Color DFogColor;
    static float DFogDensity;
    static float DFOV;
    static Material DSkybox;

    public static bool InMysteriousPlace;
    /// <summary>
    /// Captures the scene's render settings and the main camera FOV before any effect changes them.
    /// </summary>
    void Awake()
    {
        DFogColor = RenderSettings.fogColor;
        DFogDensity = RenderSettings.fogDensity;
        DFOV = Camera.main.fieldOfView;
        DSkybox = RenderSettings.skybox;
    }

    // Use this for initialization
    void Start ()
    {
        SetHallucinationLevel(TestStart);
	}
    bool hallucinating;
    void Update()
    {
        // The effects run while the level is above 0 and are put back once when it drops to 0.
        if (HallucinationLevel > 0) UpdateHallucinations();
        else if (hallucinating) ResetEffects();
        hallucinating = HallucinationLevel > 0;
    }
    public void UpdateHallucinations()
    {
        Color f = RenderSettings.fogColor;
        // Each channel drifts by ColorChange per second and wraps with % 1, e.g. 0.9 plus 0.2
        // becomes about 0.1.
        RenderSettings.fogColor = new Color((f.r + ColorChange.r * Time.deltaTime) % 1, (f.g + ColorChange.g * Time.deltaTime) % 1, (f.b + ColorChange.b * Time.deltaTime) % 1);
        if (HallucinationLevel >= 2)
        {
            DensityCounter += Time.deltaTime * FogDensityOscRate;
            // Keeps the counter in (-1, 1], so the sine completes one cycle every 2 /
            // FogDensityOscRate seconds.
            if (DensityCounter > 1)
            {
                DensityCounter -= 2;
            }
            // Scaled base density plus a sine swing of up to FogDensityOscMag either way.
            RenderSettings.fogDensity = DFogDensity * FogDensityMult + Mathf.Sin(DensityCounter * Mathf.PI) * FogDensityOscMag;
        }
        FOVCounter += Time.deltaTime * FOVOscRate;
        if (FOVCounter > 1)
        {
            FOVCounter -= 2;
        }
        // E.g. DFOV 60, FOVMult 1.2 and FOVOscmag 20 swing the view between 52 and 92 degrees.
        Camera.main.fieldOfView = DFOV * FOVMult + Mathf.Sin(FOVCounter * Mathf.PI) * FOVOscmag;
        RenderSettings.skybox = SkyboxChange;
    }

    public static void SetHallucinationLevel(int h)
    {
        HallucinationLevel = h;
    }
    public static void ResetEffects()
    {
        RenderSettings.fogColor = DFogColor;
        RenderSettings.fogDensity = DFogDensity;
        Camera.main.fieldOfView = DFOV;
        RenderSettings.skybox = DSkybox;
    }
}
