using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD boss health bar and name label, fed every frame by a boss Character.
/// </summary>
public class BossHealthManager : MonoBehaviour {
	public static BossHealthManager instance;
	public Image Bar;
	public Text Label;

	void Awake(){
		instance = this;
	}

	public static void SetBoss(float fraction, string name){
		if(instance == null)
			return;
		if(instance.Bar != null)
			instance.Bar.fillAmount = fraction;
		if(instance.Label != null)
			instance.Label.text = name;
	}
}
