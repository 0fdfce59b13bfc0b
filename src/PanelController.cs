using UnityEngine;

/// <summary>
/// One panel of a PanelManager menu; only the active panel takes input.
/// </summary>
public class PanelController : MonoBehaviour {
	public bool Active;
	public PanelManager Manager;

	public virtual void Activate() {
		Active = true;
	}
}
