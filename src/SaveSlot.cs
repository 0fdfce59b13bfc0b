using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Shows one save file. A slot counts as empty if it has no file, or if its file has the Empty flag
/// set.
/// </summary>
public class SaveSlot : MonoBehaviour
{
    private string StartLevel = "CaptainMcCalleryPrototype";

    public Image[] Medals;

    public int Slot;

    public RectTransform EmptyPanel;
    public RectTransform InfoPanel;

    public Button NewButton; //new button for empty saveslot
    public Button LoadButton; //load button for full saveslot

    private GameData gd; //save data for this slot

    public bool SlotEmpty;

    public Sprite NoDeathIcon;

    public bool FirstSlot;
    public Text FileInfoBox;
    
    // Use this for initialization
    void Start ()
    {
        // An existing file does not mean the slot is filled; the Empty flag in the data decides.
        if(File.Exists(GameManager.GetSaveFileName(Slot)))//if the file for this slot exists
        {
            XmlSerializer serializer = new XmlSerializer(typeof(GameData));
            using FileStream fs = File.Open(GameManager.GetSaveFileName(Slot), FileMode.Open);
            gd = (GameData)serializer.Deserialize(fs);
            SlotEmpty = gd.Empty; //determine if the slot is empty from the save data
            fs.Close();

        }
        else
        {
            SlotEmpty = true; //empty slot if no saved file data for this slot
        }
        UpdateUI();
        // Only the first slot sets the default selection, so controller navigation starts on its
        // New or Load button.
        if(FirstSlot) //if this save slot is the first in the list
        {
            if (SlotEmpty) //selected by default
            {
                EventSystem.current.SetSelectedGameObject(NewButton.gameObject);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(LoadButton.gameObject);
            }
        }
    }

    // Update is called once per frame
    void Update ()
    {

    }
    public void UpdateUI()
    {
        if(SlotEmpty) //if the slot is empty
        {
            EmptyPanel.gameObject.SetActive(true); //show empty panel
            InfoPanel.gameObject.SetActive(false); //hide info panel
        }
        else //if slot is filled
        {
            EmptyPanel.gameObject.SetActive(false); //hide empty panel
            InfoPanel.gameObject.SetActive(true); //show info panel
        }
    }
    public void StartNew()
    {
        GameManager.SaveSlot = Slot; //set the save slot to this slot
        // An existing file is kept as it is; a new GameData file is written only when none exists.
        if (!File.Exists(GameManager.GetSaveFileName(Slot))) //if the file does not exist
        {
            GameManager.SaveGameData(new GameData()); //create the file
        }
        GameManager.GoToLevel(StartLevel); //go to start level, level will manage loading game progress automatically
    }
    public void Load()
    {
        GameManager.SaveSlot = Slot; //set save slot to this slot
        GameManager.Load(); //load game from this slot
        // Loading always enters the saved level at its last checkpoint.
        GameManager.GoToLevelCheckpoint(GameManager.CurrentLevel); //go to active level, last checkpoint active
    }
    /// <summary>
    /// The file is rewritten with Empty set instead of being deleted, so the slot still reads as
    /// empty on the next Start.
    /// </summary>
    public void Erase() //erase save data for this slot
    {
        gd.Empty = true; //empty save data
        SlotEmpty = true; //empty slot
        XmlSerializer serializer = new XmlSerializer(typeof(GameData));
        FileStream fs = File.Create(GameManager.GetSaveFileName(Slot));
        serializer.Serialize(fs, gd); //overwrite the file
        fs.Close();
        UpdateUI();
    }
}
