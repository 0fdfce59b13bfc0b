using UnityEngine;

/// <summary>
/// Empty camera behaviour with no per-frame logic.
/// </summary>
public class CutsceneCamera : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
