/*
 * Singleton component whose mostly static fields carry game state across scene loads and route
 * level changes, checkpoints, coins, per-object save state and save files. Awake first places the
 * player at the matching portal after a portal transition, then keeps the first instance alive
 * with DontDestroyOnLoad and destroys later copies. Each GoTo method sets LevelToLoadInt or
 * LevelToLoadString, clears the other, and loads the "LoadingScreen" scene instead of the target.
 * Update clears SwitchingRooms, adds play time while not paused, and counts down the VictoryTimer
 * started by TriggerVictory. Destroyed and flag state goes through LevelManager, and progress is
 * written as XML to one file per slot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

/// <summary>
/// DEFAULT means the object has no saved record; TRUE and FALSE report a stored flag.
/// </summary>
public enum FLAGSTATE {
    DEFAULT,
    TRUE,
    FALSE
}

public class GameManager : MonoBehaviour {

    public static bool TestMode = false;

    public static int SaveSlot = 0;
    public static string SurvivalModeSaveName = "SurvivalMode";
    public static bool SurvivalMode = false;
    
    private static GameManager _instance;
    public static int LevelToLoadInt = 0;
    public static string LevelToLoadString = string.Empty;

    public static int CurrentLevel;
    public static float PlayTime = 0;

    /// <summary>
    /// One flag per level, indexed by build index minus StartLevel; Load replaces it only with a
    /// saved array of the same length.
    /// </summary>
    public static bool[] Coins = new bool[28];

    public GameObject SaveIndicator;

    public static string NextLevel;

    public static string TargetRoom;
    public static int TargetDoorIndex;

    public static Vector3 CheckpointLocation;
    public static bool CheckpointActive;

    public static GameData CheckpointData;

    public static CharacterData PlayerData = new CharacterData();
    public static Vector2 CheckpointCameraRelativePosition;

    public static string SaveFile = "/ThunderKid2";

    public static bool[] flags = new bool[6];

    /// <summary>
    /// The countdown runs only while this is above zero, so the initial -1 means none is active.
    /// </summary>
    public static float VictoryTimer = -1;
    public static int TotalCoins = 20;

    public static bool GottenCoinThisLevel = false;
    public static bool InDialogue;
    public static bool PortalUsed = false;
    public static bool InCutscene;
    public static bool InMenu;
    public static bool InShop;
    public static bool SwitchingRooms = false;
    public int StartLevelInOrder = 7;

    public static GameObject character;

    public static int LevelsUnlocked = 0;
    /// <summary>
    /// Build index that maps to coin slot 0 and unlock count 1; with 7, scene 9 maps to coin slot
    /// 2.
    /// </summary>
    public static int StartLevel = 7;

    public static GameManager instance {

        get {
            // Searches the scene when nothing is cached, for example after ResetGame, and can
            // still return null if no manager exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameManager>();
            }
            return _instance;
        }

    }

    void Awake(){
        // RoomStart runs before the duplicate check, so a copy about to be destroyed still does
        // the portal placement.
        RoomStart();
        CurrentLevel = SceneManager.GetActiveScene().buildIndex;
        if (FindObjectOfType<Player>() != null)
            character = FindObjectOfType<Player>().gameObject;

        // The first instance persists across loads; copies that arrive with later scenes destroy
        // their own GameObject.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else {
            if (this != _instance){
                Destroy (gameObject);
            }
        }
    }

    public static void ResetLevel(){
        GoToLevel (CurrentLevel);
    }

    void RoomStart(){
        // Does nothing unless a portal was used; clearing PortalUsed at the end leaves ordinary
        // scene loads alone.
        if (PortalUsed) {
            RoomPortal[] portals = FindObjectsOfType<RoomPortal> ();
            RoomPortal target= null;
            CurrentLevel = SceneManager.GetActiveScene ().buildIndex;
            // Stops at the portal whose Index equals TargetDoorIndex; if none matches, target is
            // the last portal enumerated, and it is null only when the scene has no portals.
            foreach (RoomPortal dp in portals) {
                target = dp;
                if (target.Index == TargetDoorIndex) {
                    break;
                }
            }

            if (target != null) {
                character = Player.instance.gameObject;
                character.transform.position = target.TargetLocation.transform.position;
                // Looking at a point one unit along the exit's forward turns the player to face
                // the same way as the exit marker.
                character.transform.LookAt (character.transform.position + target.TargetLocation.transform.forward);
                character.SetActive (true);
                // Reapplies the carried PlayerData to the new scene's Character and tells the main
                // camera to follow the moved player.
                PlayerData.Apply (character.GetComponent<Character> ());
                Camera.main.SendMessage ("SetTarget", character.transform);
            }

            PortalUsed = false;
            // A later Save right after a portal entry therefore stores the checkpoint as inactive.
            CheckpointActive = false;
        }
	}

	public static void ResetGame(){
		// Only drops the cached reference; static fields keep their values and the GameObject is
		// not destroyed.
		_instance = null;
	}


    public static void GoToLevel(string level)
    {
        // LevelToLoadInt -1 leaves only the scene name set, and CurrentLevel -1 makes
        // GetCurrentLevel re-read the build index once the new scene is active.
        SwitchingRooms = true;
        ResetLevelValues();
        CurrentLevel = -1;
        LevelToLoadString = level;
        LevelToLoadInt = -1;
        InMenu = false;
        SceneManager.LoadScene("LoadingScreen");
        GottenCoinThisLevel = false;
        // Resets time scale to 1 so the loading screen and next level do not inherit a paused or
        // slowed timescale.
        Time.timeScale = 1;

	}

    public static void GiveAchievement(string AchievementID)
    {
        // When the Steam API is not initialized the achievement is skipped without error.
        if (SteamManager.Initialized)
            Steamworks.SteamUserStats.SetAchievement(AchievementID);
    }

	/// <summary>
	/// Same steps as the name overload, but by build index with LevelToLoadString cleared.
	/// </summary>
	public static void GoToLevel(int level){
        SwitchingRooms = true;
        CurrentLevel = -1;
        ResetLevelValues();
        LevelToLoadString = string.Empty;
		LevelToLoadInt = level;
		InMenu = false;
		SceneManager.LoadScene ("LoadingScreen");
		GottenCoinThisLevel = false;
		Time.timeScale = 1;
        InMenu = false;

	}

	/// <summary>
	/// Unlike GoToLevel it skips ResetLevelValues and leaves GottenCoinThisLevel and
	/// CheckpointActive unchanged.
	/// </summary>
	public static void GoToLevelCheckpoint(int level){
        CurrentLevel = -1;

        SwitchingRooms = true;

        LevelToLoadString = string.Empty;
		LevelToLoadInt = level;
        InMenu = false;

        SceneManager.LoadScene ("LoadingScreen");
		Time.timeScale = 1;
	}

	public static int GetCurrentLevel(){
		// -1 is the marker set during level changes; the first call afterwards caches the active
		// scene's build index.
		if (CurrentLevel == -1) {
			CurrentLevel = SceneManager.GetActiveScene ().buildIndex;
		}

		return CurrentLevel;
	}

    public static void ResetLevelValues()
    {

    }

    public static void GoToNextLevel(){

        ResetLevelValues();

        CheckpointActive = false;
		GottenCoinThisLevel = false;
		LevelToLoadString = string.Empty;
		// Application.loadedLevel is the current build index, so this loads the following scene;
		// the checkpoint flag is cleared first.
		LevelToLoadInt = Application.loadedLevel + 1;
		SceneManager.LoadScene ("LoadingScreen");
		Time.timeScale = 1;
        InMenu = false;
    }

    /// <summary>
    /// True while dialogue, a menu or a cutscene is active; InShop is not consulted.
    /// </summary>
    public static bool Paused(){ 
		if (InDialogue)
			return true;
		if (InMenu)
			return true;
		if (InCutscene)
			return true;
		return false;
	}

	/// <summary>
	/// Starts a 2-second countdown and sets InCutscene; when it expires Update loads build index +
	/// 1, while NextLevel is only stored here.
	/// </summary>
	public static void TriggerVictory(string level){
		NextLevel = level;
		VictoryTimer = 2;
        Player.instance.GetComponent<Player>().SetAnimation("Victory");
		InCutscene = true;
	}

	/// <summary>
	/// Same as TriggerVictory, with a 4-second countdown and the long victory animation.
	/// </summary>
	public static void TriggerLongVictory(string level){
		NextLevel = level;
		VictoryTimer = 4;
        Player.instance.GetComponent<Player>().SetAnimation("VictoryLong");
		InCutscene = true;
	}

    /// <summary>
    /// Marks an existing record for ID, or appends a new record to the current level's save data so
    /// later lookups find it.
    /// </summary>
    public static void SetDestroyed(int ID)
    {
        ObjectSaveData data = FindData(ID);
        if (data != null)
        {
            data.Destroyed = true;
        }
        else {
            data = new ObjectSaveData();
            data.ObjectIndex = ID;
            data.Destroyed = true;
            LevelManager.SaveData.Objects.Add(data);
        }
    }

    public static bool GetDestroyed(int ID)
    {
        ObjectSaveData data = FindData(ID);
        if (data != null)
        {
            return data.Destroyed;
        }else{
            return false;
        }
    }

    /// <summary>
    /// index must be 0 to 4, the size of ObjectSaveData.Flags; a new record gets only this flag set
    /// and the rest stay false.
    /// </summary>
    public static void SetFlag(int ID, int index, bool f)
    {
        ObjectSaveData data = FindData(ID);
        if (data != null) {
            data.Flags[index] = f;
        }else {
            data = new ObjectSaveData();
            data.ObjectIndex = ID;
            data.Flags[index] = f;
            LevelManager.SaveData.Objects.Add(data);
        }
    }

    /// <summary>
    /// The three-state result lets callers tell an object with no record (DEFAULT) from one with a
    /// stored false.
    /// </summary>
    public static FLAGSTATE GetFlag(int ID, int index)
    {
        ObjectSaveData data = FindData(ID);
        if (data != null)
        {
            if (data.Flags[index]){
                return FLAGSTATE.TRUE;
            }
            else {
                return FLAGSTATE.FALSE;
            }
        }
        else {
            return FLAGSTATE.DEFAULT;
        }
       
    }

    public static ObjectSaveData FindData(int ID){
        return LevelManager.FindData(ID);
    }

    /// <summary>
    /// Reads the existing slot file first so the unlock count is never lowered, then overwrites the
    /// file: LevelsUnlocked 3 with 5 saved writes 5. The checkpoint stored is the player's current
    /// position, which is also copied into CheckpointLocation.
    /// </summary>
    public static void Save()
    {
        GameData saved = LoadGameData();
 
        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
        GameData gd = new GameData();

        //Store Progress Flags
        gd.CheckpointActive = CheckpointActive;

        CheckpointLocation = Player.instance.transform.position;
        gd.CheckpointLocationX = CheckpointLocation.x;
        gd.CheckpointLocationY = CheckpointLocation.y;
        gd.CheckpointLocationZ = CheckpointLocation.z;
        gd.LevelsUnlocked = Mathf.Max(gd.LevelsUnlocked, Application.loadedLevel);

        gd.CurrentLevel = Application.loadedLevel;

        // Writes all 28 entries of the static coin array.
        gd.Coins = Coins;

        //Unlocked Levels
        if (saved != null)
            gd.LevelsUnlocked = Mathf.Max(LevelsUnlocked, saved.LevelsUnlocked);
        else {
            gd.LevelsUnlocked = LevelsUnlocked;
        }

        using FileStream file = File.Create(GetSaveFileName(SaveSlot));
        serializer.Serialize(file, gd);
        file.Close();

        // A save indicator is spawned under the first Canvas found only when an instance and its
        // SaveIndicator prefab exist.
        if (_instance != null && _instance.SaveIndicator != null){
            GameObject si = Instantiate(_instance.SaveIndicator);
            si.transform.parent = GameObject.FindObjectOfType<Canvas>().transform;
        }

    }

    /// <summary>
    /// Writes the caller's GameData to the current slot as is, without the unlock merge that Save
    /// performs.
    /// </summary>
    public static void SaveGameData(GameData gd){
        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
        FileStream file = File.Create(GetSaveFileName(SaveSlot));

        serializer.Serialize(file, gd);
        file.Close();
    }

	void Update () {
        // SwitchingRooms stays true only until the first Update after a level change call.
        SwitchingRooms = false;

		if (!Paused())
			PlayTime += Time.deltaTime;

		if (VictoryTimer > 0){
			VictoryTimer -= Time.deltaTime;
            if (VictoryTimer <= 0)
            {
                InCutscene = false;
				// When the countdown ends it loads the next build index through GoToLevel, which
				// also resets the time scale.
				GoToLevel (SceneManager.GetActiveScene ().buildIndex + 1);
            }
		}
        
		
	}

    /// <summary>
    /// Returns false and leaves state untouched when the slot file is missing; otherwise it
    /// restores the checkpoint, level and unlock count and keeps the whole record in
    /// CheckpointData.
    /// </summary>
    public static bool Load()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
        if (File.Exists(GetSaveFileName(SaveSlot)))
        {
            using FileStream file = File.Open(GetSaveFileName(SaveSlot), FileMode.Open);
            GameData gd = (GameData)serializer.Deserialize(XmlReader.Create(file));

            //Load Progress Flags
            CheckpointActive = gd.CheckpointActive;

            CheckpointLocation = new Vector3(gd.CheckpointLocationX, gd.CheckpointLocationY, gd.CheckpointLocationZ);

            CurrentLevel = gd.CurrentLevel;
            LevelsUnlocked = gd.LevelsUnlocked;

            CheckpointData = gd;

            // A saved array of another length, such as GameData's default 25 entries, is ignored
            // and the current coins stay.
            if (gd.Coins.Length == Coins.Length)
                Coins = gd.Coins;

            file.Close();
            return true;
        }
        return false;
    }

    public static string GetSaveFileName(int Slot)
    {
        // Slot 2 yields persistentDataPath + "/ThunderKid2" + "2" + ".sav".
        return Application.persistentDataPath + SaveFile + Slot + ".sav";
    }

    public static string GetSaveFileName(string Name)
    {
        // With SurvivalModeSaveName this gives persistentDataPath +
        // "/ThunderKid2SurvivalMode.sav".
        return Application.persistentDataPath + SaveFile + Name + ".sav";
    }

    public static void SetCoin()
    {
        // Slot is build index minus StartLevel, so scene 10 sets slot 3; the build index must lie
        // from StartLevel to StartLevel + 27.
        Coins[SceneManager.GetActiveScene().buildIndex - StartLevel] = true;

        int i = 0;
        foreach (bool c in Coins)
        {
            if (c)
                i++;
        }

        // Counts every set flag; reaching TotalCoins (20) of the 28 slots grants the COINS
        // achievement.
        if (i >= TotalCoins)
        {
            GiveAchievement("COINS");
        }

        GottenCoinThisLevel = true;
    }

    public static bool GetCoin()
    {
        return GetCoin(SceneManager.GetActiveScene().buildIndex - StartLevel);
    }

    public static bool GetCoin(int index)
    {
        return Coins[index];
    }

    public static void UnlockLevel()
    {
        // Takes the active level's 1-based position from StartLevel and never lowers the count:
        // scene 9 with StartLevel 7 gives at least 3.
        LevelsUnlocked = Mathf.Max(LevelsUnlocked, SceneManager.GetActiveScene().buildIndex + 1 - StartLevel);
    }

    public static GameData LoadGameData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
        if (File.Exists(GetSaveFileName(SaveSlot)))
        {
            using FileStream file = File.Open(GetSaveFileName(SaveSlot), FileMode.Open);
            GameData gd = (GameData)serializer.Deserialize(XmlReader.Create(file));
            file.Close();
            return gd;
        }
        return null;
    }

    
}
