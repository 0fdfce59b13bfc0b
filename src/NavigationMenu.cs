/*
 * Start-screen button handlers that free the cursor, clear the menu and dialogue flags and load
 * data on entry, then send the player to a level through GameManager. GoToScene and StartNew turn
 * CheckpointActive off first; StartNew also resets the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;

public class NavigationMenu : MonoBehaviour
{
    public int StartScene = 1;
	// Use this for initialization
	void Start ()
    {
        Cursor.lockState = CursorLockMode.None;
        GameManager.InMenu = false;
        GameManager.InDialogue = false;
        GameManager.Load();
	}
	
	// Update is called once per frame
	void Update ()
    {

	}
    public void StartNew() //for New Game button
    {
        GameManager.CheckpointActive = false;
        GameManager.ResetGame();
        GameManager.GoToLevel(StartScene);
    }
    public void GoToScene(int s)
    {
        GameManager.CheckpointActive = false;
        GameManager.GoToLevel(s);
    }
    public void GoToScene(string s)
    {
        GameManager.CheckpointActive = false;
        GameManager.GoToLevel(s);
    }
    public void Quit()
    {
        Application.Quit();

    }
    public void Continue()
    {
        // Continue goes to CurrentLevel only when Load returns true; otherwise the button does
        // nothing.
        if(GameManager.Load())
        {
            GameManager.GoToLevel(GameManager.CurrentLevel);
        }
    }
}
