/*
 * Pause overlay that registers itself with GameUIController and hides on Start. While shown, it
 * frees the cursor, stops time and keeps GameManager.InMenu set. Its buttons set timeScale back to
 * 1 and clear the menu flag before resuming, reloading the level, skipping a cutscene or quitting
 * to the start screen. In survival mode, quitting saves first with CheckpointActive on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class PauseMenu : MonoBehaviour
{
    public GameObject SkipButton;
    public GameObject ResumeButton;
    public GameObject ResetToCheckpointButton;
    public Text QuitButtonText;

    public static GameObject CurrentPauseMenu;
	// Use this for initialization
	void Start ()
    {
        GameUIController.instance.PauseMenuObject = this.gameObject;
        gameObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Update runs only while the object is active, so these settings are reapplied on every
        // frame the menu is open.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        Time.timeScale = 0;
        GameManager.InMenu = true;
        if (GameManager.SurvivalMode)
        {
            // In survival mode the quit button is relabelled and the checkpoint reset is hidden,
            // because Quit saves in this mode.
            QuitButtonText.text = "Save and Quit";
            ResetToCheckpointButton.SetActive(false);
        }
        if(GameManager.InCutscene)
        {
            SkipButton.SetActive(true);
        }
        else
        {
            SkipButton.SetActive(false);
        }
    }
    public void Resume()
    {
        GameManager.InMenu = false;
        Time.timeScale = 1;
        gameObject.SetActive(false);
        // Resume only unpauses the main camera's AudioSource, while SkipCutscene restarts it with
        // Play.
        Camera.main.GetComponent<AudioSource>().UnPause();
    }
    public void ResetToCheckpoint()
    {
        GameManager.InMenu = false;
        Time.timeScale = 1;
        gameObject.SetActive(false);
        GameManager.ResetLevel();
        GameManager.InDialogue = false;
    }
    public void Quit()
    {
        Time.timeScale = 1;
        if(GameManager.SurvivalMode)
        {
            GameManager.InMenu = false;
            GameManager.CheckpointActive = true;
            GameManager.Save();
        }
        GameManager.InDialogue = false;
        GameManager.InMenu = false;
        GameManager.GoToLevel("StartScreen");
    }
    public void SkipCutscene()
    {
        gameObject.SetActive(false);
        GameManager.InMenu = false;
        EventSystem.current.SetSelectedGameObject(ResumeButton.gameObject);
        Cutscene.CurrentCutscene.SkipCutscene();
        Camera.main.GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
    }
}
