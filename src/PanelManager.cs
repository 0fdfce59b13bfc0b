/*
 * Swaps the shown panel by turning off the current one, storing the new one, then activating it.
 */
using UnityEngine;

public class PanelManager : MonoBehaviour
{
    public PanelController CurrentPanel;
	
	// Update is called once per frame
	void Update ()
    {
		
	}
    public void SetPanel(PanelController panel)
    {
        Debug.Log("Panel " + panel);
        CurrentPanel.Active = false;
        CurrentPanel = panel;
        panel.Activate();
    }
}
