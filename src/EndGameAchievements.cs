using UnityEngine;

public class EndGameAchievements : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Depends on how much HP the player has left when this object starts.
		if(Player.instance.GetComponent<Player>().HP.currentValue > 5f){
			GameManager.GiveAchievement("HOW");
		}
		if(GameManager.SurvivalMode){
			GameManager.GiveAchievement("SURVIVAL");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
