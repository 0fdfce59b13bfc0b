/*
 * Plays a run of shots, each pairing a camera move and look with timed actor events and dialogue
 * lines shown through the shared DialogueHandler. StartShot records the camera pose and the first
 * line of a shot. Update then counts the shot timer down, eases the camera toward the shot's end
 * pose and ticks each event through ParseEvent. After the last shot, or on SkipCutscene, end
 * positions are forced, an optional checkpoint is saved and the object destroys itself. OnDestroy
 * then restores the FOV, fog and music it changed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Rewired;
using UnityEngine.UI;

[System.Serializable]
public class Cutscene : MonoBehaviour {

	[HideInInspector]
	public List<CutsceneObjectReference> references = new List<CutsceneObjectReference>();
	
	[HideInInspector]
	public List<CutsceneShot> Shots = new List<CutsceneShot>();
	[HideInInspector]
	public int index;
	[HideInInspector]
	public float timer;
	[HideInInspector]
	public float CameraRotateSpeed;
	[HideInInspector]
	public float CameraMoveSpeed;
	[HideInInspector]
	public Vector3 ShotStartLocation;
	[HideInInspector]
	public Quaternion ShotStartRotation;

	public static Cutscene CurrentCutscene;
	/// <summary>
	/// Dialogue line of the current shot on screen; Update resets it to 0 when a shot ends.
	/// </summary>
	private int DialogueIndex;
	public Rewired.Player p;
	public DialogueHandler DialogueHolder;
	public Transform DialoguePanel;
	public Text DialogueBox;
	public bool HasCheckpoint;
	public bool HasMusic;
	public AudioClip Music;
	public AudioClip IntroMusic;
	private AudioClip OldMusic;
	public Transform Placeholder;
	public bool PlayOnStart;
	public float OldFOV;
	public float OldFogDistance;
	/// <summary>
	/// Rewired action name read from player 0 to page dialogue.
	/// </summary>
	public string Next = "Select";
	public string End = "Escape";
	public bool CanSkipShot = true;
	public bool CanSkipCutscene = true;
	public Transform VictoryScreen;
	
	/// <summary>
	/// Turns the object off unless PlayOnStart is set, when its PersistantObject reports it already
	/// destroyed, or while GameManager.CheckpointActive is set.
	/// </summary>
	void Awake()
	{
		p = ReInput.players.GetPlayer(0);
		if(!PlayOnStart)
		{
			this.gameObject.SetActive(false);
		}
		if(transform.GetComponent<PersistantObject>() != null && transform.GetComponent<PersistantObject>().CheckDestroyed()){
			this.gameObject.SetActive(false);
		}
		if(GameManager.CheckpointActive)
		{
			this.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Saves FOV and fog end distance so OnDestroy can put them back; Shots must hold at least one
	/// shot.
	/// </summary>
	void Start () {
		Debug.Log("Cutscene Start");
		GameManager.InCutscene = true;
		OldFOV = Camera.main.fieldOfView;
		OldFogDistance = RenderSettings.fogEndDistance;
		StartShot(Shots[0]);
		Time.timeScale = 1.0f;
		CurrentCutscene = this;
	}
	
	void OnEnable()
	{
		GameManager.InCutscene = true;
		DialogueHolder = DialogueHandler.Instance;
		DialoguePanel = DialogueHolder.UI.transform;
		DialogueBox = DialogueHolder.DialogueBox;
		// Kept so OnDestroy and SkipCutscene can restore the music that played before.
		OldMusic = Camera.main.GetComponent<AudioSource>().clip;
		if(HasMusic)
		{
			// The intro plays as a one-shot and Music is scheduled on the DSP clock to start as
			// the intro ends, e.g. a 4.5 s intro starts Music at dspTime + 4.5.
			if(IntroMusic != null)
			{
				Camera.main.GetComponent<AudioSource>().clip = Music;
				Camera.main.GetComponent<AudioSource>().Stop();
				Camera.main.GetComponent<AudioSource>().PlayOneShot(IntroMusic);
				Camera.main.GetComponent<AudioSource>().PlayScheduled(AudioSettings.dspTime + IntroMusic.length);
			}
			else if(Music != null)
			{
				Camera.main.GetComponent<AudioSource>().clip = Music;
				Camera.main.GetComponent<AudioSource>().Play();
			}
			
			
		}
		StartShot(Shots[0]);
	}	
	
	void Update () {
		// A skip leaves index past the last shot until the Destroy at the end of the frame.
		if(index >= Shots.Count)
			return;
		if(p.GetButtonDown("Pause"))
		{
			DialogueHolder.OpenPauseMenu();
		}
		// A shot ends when its timer has run out and every line was paged through, or at once when
		// CheckNext returns true.
		if((timer <= 0 && DialogueIndex >= Shots[index].Dialogue.Count) || CheckNext())
		{
			DialogueIndex = 0;
			// The frame that ends a shot may stop short of percent 1, or skip it when Next is
			// pressed, so camera and actors are snapped to their end pose first.
			if(Shots[index].cameraCommand.MoveType == CameraCommandType.ABSOLUTE)
				Camera.main.transform.position = Shots[index].cameraCommand.EndPosition;
			if(Shots[index].cameraCommand.LookType == CameraCommandType.ABSOLUTE)
				Camera.main.transform.rotation = Shots[index].cameraCommand.EndDirection;
			foreach(CutsceneEvent c in Shots[index].CutsceneCommands)
			{
				if(c.command == CutsceneEventType.TELEPORT || c.command == CutsceneEventType.MOVE_IMMEDIATE || c.command == CutsceneEventType.DIRECT_MOVE)
				{
					GetActor(c.actor).transform.position = c.target;
				}
				if(c.setOrientation)
				{
					GetActor(c.actor).transform.eulerAngles = new Vector3(GetActor(c.actor).transform.eulerAngles.x,c.Orientation,GetActor(c.actor).transform.eulerAngles.z);
				}
			}
			index++;
			if(index < Shots.Count)
			{
				StartShot(Shots[index]);
			}
			else
			{
				if(this.gameObject.GetComponent<PersistantObject>() != null)
				{
					this.gameObject.GetComponent<PersistantObject>().PersistantObjectDestruction();
				}
				// CheckpointActive is raised only around the Save call.
				if(HasCheckpoint)
				{
					Debug.Log("Saving");
					GameManager.CheckpointActive = true;
					GameManager.Save();
					GameManager.CheckpointActive = false;
				}
				Destroy(this.gameObject);
				return;
			}
		}

		CutsceneShot s = Shots[index];
		timer -= Time.deltaTime;
		float percent;
		if(s.cameraCommand.CosMovementCurve)
		{
			// Cosine easing: at half the shot time percent is 0.5, but it rises slowly near 0 and
			// 1, and holds at 1 once the shot time has run out.
			percent = 0.5f*(-Mathf.Cos(Mathf.Clamp01(1- timer/Shots[index].time)*Mathf.PI)+1);
		}
		else
		{
			// Linear progress, not clamped: with time 2 and timer -0.5 it is 1.25, which Lerp and
			// Slerp clamp to 1.
			percent = 1- timer/Shots[index].time;
		}
		switch(s.cameraCommand.LookType)
		{
			case CameraCommandType.ABSOLUTE:
				Camera.main.transform.rotation = Quaternion.Slerp(Shots[index].cameraCommand.StartDirection, Shots[index].cameraCommand.EndDirection, percent);
			break;
			// Looks at the actor, then applies EndDirection as an extra rotation on top.
			case CameraCommandType.RELATIVE:
				Camera.main.transform.LookAt(GetActor(s.cameraCommand.targetCueLook));
				Camera.main.transform.rotation =Camera.main.transform.rotation * s.cameraCommand.EndDirection;
			break;
			default:
			case CameraCommandType.STATIC:
			break;
		}
		
		switch(s.cameraCommand.MoveType)
		{
			case CameraCommandType.ABSOLUTE:
				Camera.main.transform.position = Vector3.Lerp(Shots[index].cameraCommand.StartPosition, Shots[index].cameraCommand.EndPosition, percent);
			break;
			case CameraCommandType.RELATIVE:
				// Follows the actor each frame, with EndPosition as an offset from it.
				Camera.main.transform.position = GetActor(s.cameraCommand.targetCueMove).position + s.cameraCommand.EndPosition;
			break;
			default:
			case CameraCommandType.STATIC:
			break;
		}
		// A FOV or fog distance of 0 or less leaves the current value alone.
		if(s.cameraCommand.FOV > 0)
		{
			Camera.main.fieldOfView = s.cameraCommand.FOV;
		}
		
		if(s.cameraCommand.FogDistance > 0)
		{
			RenderSettings.fogEndDistance = s.cameraCommand.FogDistance;
		}
		
		// Events are checked every frame; DIRECT_MOVE actors follow the same percent as the
		// camera.
		foreach(CutsceneEvent evnt in s.CutsceneCommands)
		{
			ParseEvent(evnt);
			if(evnt.command == CutsceneEventType.DIRECT_MOVE)
			{
				GetActor(evnt.actor).transform.position = Vector3.Lerp(evnt.DirectMoveStartPosition, evnt.target, percent);
			}
		}
	}
	
	private bool CheckNext()
	{
		if(p.GetButtonDown(Next))
		{
			if(!DialogueHandler.Instance.DoneTyping)
			{
				DialogueHandler.Instance.MoveOn();
				return false;
			}
			if(Shots[index].Dialogue.Count > DialogueIndex)
			{
				DialogueIndex++;
			}
			DialogueHandler.Instance.BossName.enabled =false;
			
			if(Shots[index].Dialogue.Count == DialogueIndex && CanSkipShot)
			{
					return true;
			}
			if(Shots[index].Dialogue.Count > 0 && DialogueIndex < Shots[index].Dialogue.Count)
			{
				DialogueHandler.Instance.CurrentName = Shots[index].Dialogue[DialogueIndex].Name;
				if(DialoguePanel != null)
				{
					DialoguePanel.gameObject.SetActive(true);
				}
				DialogueHandler.Instance.NameBox.text = Shots[index].Dialogue[DialogueIndex].Name;
				DialogueHandler.Instance.SetText(Shots[index].Dialogue[DialogueIndex].Text);
				if(Shots[index].Dialogue[DialogueIndex].Image != null)
				{
					DialogueHandler.Instance.PortraitBox.sprite = Shots[index].Dialogue[DialogueIndex].Image;
				}
				
			}
			else
			{
				if(DialoguePanel != null)
				{
					DialoguePanel.gameObject.SetActive(false);
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Dialogue is read from Shots[index] at DialogueIndex rather than from the argument, so
	/// callers pass Shots[index] with DialogueIndex at 0.
	/// </summary>
	public void StartShot(CutsceneShot shot)
	{
		timer = shot.time;
		// A timed shot eases from the camera's current pose; CameraMoveSpeed is the straight-line
		// distance to EndPosition per second.
		if(shot.time > 0)
		{
			shot.cameraCommand.StartPosition = Camera.main.transform.position;
			shot.cameraCommand.StartDirection = Camera.main.transform.rotation;
			CameraMoveSpeed = (Camera.main.transform.position - shot.cameraCommand.EndPosition).magnitude / shot.time;
		}
		else
		{
			// A zero-length shot cuts straight to the end pose on each axis that is not STATIC.
			if(shot.cameraCommand.MoveType != CameraCommandType.STATIC)
			{
				Camera.main.transform.position = shot.cameraCommand.EndPosition;
			}
			if(shot.cameraCommand.LookType != CameraCommandType.STATIC)
			{
				Camera.main.transform.rotation = shot.cameraCommand.EndDirection;
			}
			shot.cameraCommand.StartPosition = Camera.main.transform.position;
			shot.cameraCommand.StartDirection = Camera.main.transform.rotation;
		}
		if(Shots[index].Dialogue.Count > 0)
		{
			DialogueHandler.Instance.NameBox.text = Shots[index].Dialogue[DialogueIndex].Name;
			DialogueHandler.Instance.SetText(Shots[index].Dialogue[DialogueIndex].Text);
			DialogueHandler.Instance.CurrentName = Shots[index].Dialogue[DialogueIndex].Name;
			if(Shots[index].Dialogue[DialogueIndex].Image != null)
			{
				DialogueHandler.Instance.PortraitBox.sprite = Shots[index].Dialogue[DialogueIndex].Image;
			}
			if(DialoguePanel != null)
			{
				DialoguePanel.gameObject.SetActive(true);
			}
		}
		else
		{
			if(DialoguePanel != null)
			{
				DialoguePanel.gameObject.SetActive(false);
			}
		}
		foreach(CutsceneEvent evnt in shot.CutsceneCommands)
		{
			ParseEvent(evnt);
			// The start is captured here so Update can lerp the actor from it to target.
			if(evnt.command == CutsceneEventType.DIRECT_MOVE)
			{
				evnt.DirectMoveStartPosition = GetActor(evnt.actor).transform.position;
			}
		}
	}
	
	/// <summary>
	/// Fires an event once: while Delay is above zero each call subtracts the frame time instead,
	/// and Executed blocks later calls. Both are written into the event object itself, so the
	/// events of a shot that is started again do not fire a second time.
	/// </summary>
	public void ParseEvent(CutsceneEvent evnt)
	{
		Transform ac = GetActor(evnt.actor);
		
		if(evnt.Executed)
		{
			return;
		} else if(evnt.Delay > 0)
		{
			evnt.Delay -= Time.deltaTime;
			return;
		}
		evnt.Executed = true;
		switch(evnt.command)
		{
			case CutsceneEventType.MOVE:
				ac.gameObject.SendMessage("FindPath", evnt.target);
			break;
			case CutsceneEventType.TELEPORT:
				ac.gameObject.SendMessage("CancelPath");
				ac.transform.position = evnt.target;	
			break;
			case CutsceneEventType.ANIMATION:
				ac.GetComponentInChildren<Animator>().Play(evnt.AnimationName);
			break;
			case CutsceneEventType.INSTANTIATE:
				// The first instantiation of a prefab reference replaces its target with the new
				// instance, so later events on that actor address the spawned copy.
				if(references[evnt.actor].IsPrefab)
				{
					references[evnt.actor].target = Instantiate(ac, evnt.target, Quaternion.identity);
					references[evnt.actor].IsPrefab = false;
				}
				else
				{
					Instantiate(ac, evnt.target, Quaternion.identity);
				}
			break;
			case CutsceneEventType.CLONE:
				Instantiate(ac, evnt.target, Quaternion.identity);
			break;
			case CutsceneEventType.DESTROY:
				ac.gameObject.SendMessage("PersistantObjectDestruction");
				Destroy(ac.gameObject);
			break;
			case CutsceneEventType.SOUND_EFFECT:
				this.gameObject.GetComponent<AudioSource>().PlayOneShot(evnt.Sfx);
			break;
			case CutsceneEventType.SCREEN_SHAKE:
				Camera.main.SendMessage("AngleShake", evnt.Magnitude);
				Camera.main.SendMessage("PositionShake", evnt.Magnitude/2);
				// Clearing Executed repeats the shake every frame until the shot ends.
				evnt.Executed = false;
			break;
			case CutsceneEventType.SET_MUSIC:
				Camera.main.GetComponent<AudioSource>().clip =  evnt.Sfx;
				Camera.main.GetComponent<AudioSource>().Play();
			break;
			case CutsceneEventType.NEXT_SCENE:
				// The level name is carried in AnimationName.
				GameManager.InCutscene = false;
				Destroy(this.gameObject);
				GameManager.GoToLevel(evnt.AnimationName);
			
				
			break;
			case CutsceneEventType.DISPLAY_NAME:
				DialogueHandler.Instance.BossName.enabled =true;
				// Hyphens in the display name become line breaks, e.g. "A-B" shows as two lines.
				DialogueHandler.Instance.BossName.text = ac.gameObject.GetComponent<Character>().DisplayName.Replace("-","\n");
			break;
		}
	}
	
	/// <summary>
	/// Returns the target of the first reference whose tag matches, or null if none does.
	/// </summary>
	public Transform GetActor(string name)
	{
		foreach(CutsceneObjectReference r in references)
		{
			if(r.tag == name){
				return r.target;
			}
		}
		return null;
	}
	
	public Transform GetActor(int id)
	{
		// Indexes references directly, so an id out of range throws.
		return references[id].target;
	}
	
	public void OnDestroy()
	{
		GameManager.InCutscene = false;
		// A skip to the next scene leaves the victory screen up as a menu.
		GameManager.InMenu = VictoryScreen != null && VictoryScreen.gameObject.activeSelf;
		// Persistent destruction is skipped during a room switch and outside play mode.
		if(Application.isPlaying && !GameManager.SwitchingRooms && transform.GetComponent<PersistantObject>() != null)
		{
			transform.GetComponent<PersistantObject>().PersistantObjectDestruction();
		}
		// Camera settings and music are put back only when no level is loading.
		if(!Application.isLoadingLevel)
		{
			if(Camera.main!=null){
				Camera.main.fieldOfView = OldFOV;
			}
			RenderSettings.fogEndDistance = OldFogDistance;
			if(HasMusic && OldMusic != Camera.main.GetComponent<AudioSource>().clip)
			{
				Camera.main.GetComponent<CameraBase>().ChangeMusic(OldMusic, 1);
			}
		}
	}
	
	/// <summary>
	/// Fast-forwards every remaining shot, applying only end positions, orientations, animations
	/// and destroys; sounds, instantiations and other events are not replayed. A NEXT_SCENE event
	/// stops the skip there, shows VictoryScreen and leaves InMenu set instead of loading a level.
	/// </summary>
	public void SkipCutscene()
	{
		while(index < Shots.Count)
		{
			foreach(CutsceneEvent c in Shots[index].CutsceneCommands)
			{
				if(c.command == CutsceneEventType.TELEPORT || c.command == CutsceneEventType.MOVE_IMMEDIATE || c.command == CutsceneEventType.DIRECT_MOVE)
				{
					GetActor(c.actor).transform.position = c.target;
				}
				if(c.setOrientation)
				{
					GetActor(c.actor).transform.eulerAngles = new Vector3(GetActor(c.actor).transform.eulerAngles.x,c.Orientation,GetActor(c.actor).transform.eulerAngles.z);
				}
				if(c.command == CutsceneEventType.ANIMATION){
					GetActor(c.actor).GetComponentInChildren<Animator>().Play(c.AnimationName);
				}
				if(c.command == CutsceneEventType.NEXT_SCENE)
				{
					GameManager.InCutscene = false;
					GameManager.InMenu = true;
					Time.timeScale =1f;
					VictoryScreen.gameObject.SetActive(true);
					if(this.gameObject.GetComponent<PersistantObject>() != null)
					{
						this.gameObject.GetComponent<PersistantObject>().PersistantObjectDestruction();
					}
					if(HasCheckpoint)
					{
						Debug.Log("Saving");
						GameManager.CheckpointActive = true;
						GameManager.Save();
						GameManager.CheckpointActive = false;
					}
					Destroy(this.gameObject);
					return;
				}
				if(c.command == CutsceneEventType.DESTROY){
					GetActor(c.actor).gameObject.SendMessage("PersistantObjectDestruction");
					Destroy(GetActor(c.actor).gameObject);
				}
			}
			index++;
			
		}
		GameManager.InCutscene = false;
		GameManager.InMenu = false;
		// Stops the intro, then puts the music from before the cutscene back if it changed.
		if(IntroMusic != null)
		{
			Camera.main.GetComponent<AudioSource>().Stop();
		}
		if(HasMusic && OldMusic != Camera.main.GetComponent<AudioSource>().clip)
		{
			Camera.main.GetComponent<AudioSource>().clip = OldMusic;
			Camera.main.GetComponent<AudioSource>().Play();
		}
		
		if(this.gameObject.GetComponent<PersistantObject>() != null)
		{
			this.gameObject.GetComponent<PersistantObject>().PersistantObjectDestruction();
		}
		if(HasCheckpoint)
		{
			Debug.Log("Saving");
			GameManager.CheckpointActive = true;
			GameManager.Save();
			GameManager.CheckpointActive = false;
		}
		Destroy(this.gameObject);
	}
}
