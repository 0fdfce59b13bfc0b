using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD meter of the player's Energy. Its parent receives "Shake" when energy turns into ammo.
/// </summary>
public class EnergyBar : MonoBehaviour {
	public static EnergyBar instance;
	public Image Bar;

	void Awake(){
		instance = this;
		if(Bar == null)
			Bar = GetComponent<Image>();
	}

	void Update(){
		if(Player.instance != null && Bar != null)
			Bar.fillAmount = Player.instance.GetComponent<Character>().Energy.getRatio();
	}
}
