using UnityEngine;
using UnityEngine.UI;
using Rewired.UI.ControlMapper;

public class ToggleNavigation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	  
	}
}
