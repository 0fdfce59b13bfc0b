using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A panel of entries moved through with the UI axis while active (down goes forward, both ends wrap).
/// OnBack returns to the Previous panel.
/// </summary>
public class MenuNavigation : PanelController {
	public GameObject[] Entries = new GameObject[0];
	public int Current;
	public PanelController Previous;
	public string Axis = "UIVertical";
	public Transform InfoPanel;
	private Rewired.Player p;

	// Each entry (an ItemButton) learns its index and where to send its description.
	void Awake() {
		for (int i = 0; i < Entries.Length; i++) {
			Entries[i].SendMessage("SetIndex", i, SendMessageOptions.DontRequireReceiver);
			if (InfoPanel != null) {
				Entries[i].SendMessage("SetInfoPanel", InfoPanel, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Update() {
		if (!Active || !Rewired.ReInput.isReady || Entries.Length == 0) {
			return;
		}
		if (p == null) {
			p = Rewired.ReInput.players.GetPlayer(0);
		}
		if (p.GetNegativeButtonDown(Axis)) {
			SetCurrent((Current + 1) % Entries.Length);
		}
		if (p.GetButtonDown(Axis)) {
			SetCurrent((Current + Entries.Length - 1) % Entries.Length);
		}
	}

	public override void Activate() {
		base.Activate();
		SetCurrent(Current);
	}

	public void SetCurrent(int current) {
		Current = Mathf.Clamp(current, 0, Mathf.Max(0, Entries.Length - 1));
		if (Entries.Length > 0 && EventSystem.current != null) {
			EventSystem.current.SetSelectedGameObject(Entries[Current]);
		}
	}

	public void OnBack() {
		if (Previous != null) {
			Manager.SetPanel(Previous);
		}
	}
}
