using UnityEngine;

/// <summary>
/// One actor of a cutscene: a scene Transform, or a prefab that the first INSTANTIATE replaces with its instance.
/// </summary>
[System.Serializable]
public class CutsceneObjectReference {
	public string tag = string.Empty;
	public Transform target;
	public bool IsPrefab;
}
