/*
 * GM runs one race scene from start to results. Awake picks the scene type from saved PlayerPrefs
 * arrays, with later keys overriding earlier ones. It spawns the player kart and opponents at
 * initPosition slots and freezes them through EnableMe. Start applies stored kart stats,
 * reflections, graphics options and money achievements. LateUpdate starts the StartCounting
 * coroutine once the cut-scene ends or is skipped; that coroutine runs the start sequence,
 * re-enables every kart and starts the timer. Finished pays rewards, writes progress back to
 * PlayerPrefs and sets the b flags that OnGUI, ShowMenuz and ShowTimez read to draw the results.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.IO;

/// <summary>
/// The kind of scene GM runs; the saved prefs chrac, chrchx and chrchm override the inspector value.
/// </summary>
public enum GameType
{
	/// <summary>
	/// Awake selects Arcade, TimeTrial or Drift when the chrac array exists and its index 3 holds
	/// 0, 1 or 2.
	/// </summary>
	Arcade,
	TimeTrial,
	Drift,
	Challenge,
	Championship,
	/// <summary>
	/// Portal scenes skip the camera lookup and every kart-spawning branch in Awake; they only load
	/// the played-track and character arrays.
	/// </summary>
	Portal,
	Story,
	/// <summary>
	/// A Boss scene spawns one AIKart from opponentPrefab[levelId] and marks it as the boss.
	/// </summary>
	Boss
}

/// <summary>
/// The career challenges, in the order of the chrchx index that GM.Awake maps to them.
/// </summary>
public enum Challenges
{
	/// <summary>
	/// Order matters: Awake maps chrchx index 0..5 onto these values, and OnGUI casts
	/// championshipData[3]-8 to this enum, so car ids 8..13 map to Hummingbird..Shappire.
	/// </summary>
	Hummingbird,
	GreenDiamond,
	Flow,
	Firefly,
	Blu,
	Shappire
}

[System.Serializable]
public partial class GM:MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this inspector value whenever one of the chrac, chrchx or chrchm prefs keys
	/// exists.
	/// </summary>
	public GameType sceneType;
	public Challenges challengeType ;
	/// <summary>
	/// Each mode overwrites this from its saved array. lapTimers is then sized lapCount+1 so that
	/// lap indices 1..lapCount fit.
	/// </summary>
	public int lapCount =3;
	/// <summary>
	/// Filled by FindObjectsOfType after spawning, so it holds every AIKart in the scene, not only
	/// the ones Awake instantiated.
	/// </summary>
	public AIKart[] opponents;
	public Kart player;
	public Waypoint[] waypoints;
	public GUIStyle finalLapStyle;
	public Vector3 awakeRotator;
	public GameObject[] playerPrefab;
	public GameObject[] opponentPrefab;
	public int playerCharacterId;
	/// <summary>
	/// Spawn slots. The index meaning depends on the mode: slot 7 is the player in Story,
	/// Championship, "Together" and "Bozz"; slot 1 in Boss and Robz; slot 3 in Drift; slot 0 in
	/// TimeTrial and "Alone".
	/// </summary>
	public Transform[] initPosition;
	public GameObject[] weaponPrefab;
	public GameObject[] rechargeablePrefab;
	/// <summary>
	/// Holds chrac in Arcade, TimeTrial and Drift: [0] kart prefab, [1] power-up, [2] laps, [3]
	/// mode, [4] AI jerkiness, [5] racer count. Holds chinf elsewhere: [0] kart prefab, [2] money,
	/// [4] power-up, [6], [7] and [9] stored speed, handling and nos.
	/// </summary>
	public int[] charInfo= new int[40];
	public bool[] playedTracks = new bool[50];
	/// <summary>
	/// Indexed by levelId. Finished sets an entry when a challenge succeeds and saves the array as
	/// chrchl.
	/// </summary>
	public bool[] playedChallenges = new bool[40];
	public string trackName;
	public GUITexture[] counterTexture;
	/// <summary>
	/// While true, LateUpdate recomputes timer every frame. StartCounting sets it and Finished
	/// clears it, which freezes the final time.
	/// </summary>
	public bool counting;
	
	public float pauseTimer;
	/// <summary>
	/// Computed as startTime minus Time.timeSinceLevelLoad, so it is negative while racing.
	/// Starting at 12 s and now at 42 s gives -30. Readers therefore compare Mathf.Abs(timer).
	/// </summary>
	public float timer ;
	/// <summary>
	/// Treated as running totals per lap, with index 0 left at 0. ShowTimez subtracts neighbours to
	/// get each lap's duration.
	/// </summary>
	public float[] lapTimers = new float[11];
	public string timeString ;
	public AudioClip[] sfx;
	public GUISkin skin;
	public string portalName;
	
	public GameObject skidParticle;
	public GameObject skidParticle2;
	
	public Camera winningCam;
	public AudioClip[] winningMusic;
	/// <summary>
	/// Base payout. Arcade and Drift scale it by aiJerkiness and lapCount, while Story and Boss add
	/// it unchanged.
	/// </summary>
	public int rewards = 100;
	public Transform[] confetti;
	
	
	public GameObject robboStarter;
	public Texture[] robboTextures;
	public GameObject goLauncher;
	public GameObject[] tribunes ;
	public GameObject[] startLines ;
	public Texture finishTexture ;
	public Cubemap reflection ;
	public GameObject[] cutSceneEnabler ;

	public bool performanceMode ;
	/// <summary>
	/// Set by FinalLap and FinalLapPlayer only after the start line has been swapped for the finish
	/// line.
	/// </summary>
	public bool isFinalLap =false;
	/// <summary>
	/// When true, Finished skips writing unlocked tracks, cars and the chinf money back to
	/// PlayerPrefs.
	/// </summary>
	public bool debugMode ;
	public bool championshipFromPortal;
	public bool turnOnLights;

	/// <summary>
	/// Used as an index into unlockedCars, unlockedTracks and playedChallenges. It also picks the
	/// boss prefab and the Robz rival.
	/// </summary>
	public int levelId ;
	/// <summary>
	/// A Boss win sets chrbbs entries bossId and bossId+1 and selects which beat-* achievement is
	/// reported.
	/// </summary>
	public int bossId ;
	
	
	/// <summary>
	/// Copied into every AIKart's retardnessOffset, and aiWPRetardnessOffset into randomRetardness,
	/// after spawning.
	/// </summary>
	public int aiRetardnessOffset  = 30;
	public int aiWPRetardnessOffset  = 35;
	/// <summary>
	/// Overwritten from chrac, chlinfo or championshipData. Passed to AIKart.InitJerkiness and used
	/// as a multiplier in the Arcade and Drift payouts.
	/// </summary>
	public int aiJerkiness = 1;
	/// <summary>
	/// Drift Awake scales each entry by lapCount*(aiJerkiness/2f). With 3 laps and jerkiness 2,
	/// 5000 becomes 15000.
	/// </summary>
	public float[] drafter = new float[] { 5000, 3000, 1500 };
	public GUIStyle achievementStyle ;
	public Cubemap realTimeCubemap ;
	public string[] bossWeapons  ;
	public int bossBattery ;
	public float throwRate ;
	public bool unlockBoss;
	
	/// <summary>
	/// Challenge time limit. It is compared by absolute value against timer, so its sign does not
	/// matter.
	/// </summary>
	public float vertexTime;
	/// <summary>
	/// The Green Diamond and Blu challenges overwrite this with 30 and 5 in Awake.
	/// </summary>
	public int targetDiamonds = 30;
	public bool nightMode;
	public Material nightSkyBox ;
	public Color nightFogColor ;
	public Cubemap nightReflection ;
	public GameObject nightSound ;
	
	/// <summary>
	/// While true, LateUpdate slides currentTexture every frame. StartCounting toggles it to pulse
	/// the launcher motion.
	/// </summary>
	private bool animating = false;
	private GameObject currentTexture =null;
	private float[] pixelInsets= new float[5];
	
	private Rect rex = new Rect(0,0,0,0);
	private Rect ret = new Rect(Screen.width/2-150,Screen.height/2-150,300,300);
	
	
	
	private float startTime; 
	private bool started =false;
	
	/// <summary>
	/// State flags shared by LateUpdate, OnGUI and Finished: [0] start sequence reached, [1] won,
	/// [2] lost, [3] championship won, [4] mission success, [5] mission fail.
	/// </summary>
	private bool[] b = new bool[10];
	private float curTime ;
	/// <summary>
	/// Next spawn slot. It starts at -1 so the first increment gives slot 0, and Awake and
	/// InitPlayerPosition share it.
	/// </summary>
	private int counter=-1;
	
	private SmoothFollow mainCamera;
	private WheelAligment[] wheelController ;	
	private AudioListener camListener;
	private CoreGUI crg;
	private Camera cutSceneCam;

	private AudioClip awakeMusic;
	private GameObject musicier;
	private float minz=-1;
	private int screenshotCount;
	private string screenshotFilename;
	private GameObject screenshotFader;
	
	/// <summary>
	/// Index is the car id stored in rankers. Only ShowContestants reads it.
	/// </summary>
	private string[] driverNames = new string[18];
	/// <summary>
	/// Maps a finishing rank to a car id through RegisterMe. OnGUI reads it from index 1 upward.
	/// </summary>
	private int[] rankers = new int[10] ;
	private string[] rankerTimes = new  string[9];
	private bool[] unlockedTracks = new bool[40];
	/// <summary>
	/// Entries 0..7 are the resting positions of the results avatars. Entries from
	/// opponents.Length+1 upward are the animated copies that LeanTween moves onto them.
	/// </summary>
	private LTRect[] rnkLt = new LTRect[20];
	
	
	private Vector2 scroller;		
	private GameObject theFader;
	/// <summary>
	/// Money at race start, taken in Start or re-read in Finished. finalMoney is the difference
	/// shown after a win.
	/// </summary>
	private int awakeMoney ;
	private int finalMoney ;
	private int goLauncherCounter = 0;
	
	/// <summary>
	/// Set at the start of StartCounting. LateUpdate checks it so the start sequence begins only
	/// once.
	/// </summary>
	private bool isInvoked =false;
	private bool justGotAchievement ;
	private bool[] unlockedCars = new bool[30];
	/// <summary>
	/// chrchx array: [0] challenge index, [1] AI jerkiness, [2] lap count.
	/// </summary>
	private int[] chlinfo = new int[30];
	/// <summary>
	/// chrchm array: [0] score so far, [1] current race index, [2] target score, [3] car id
	/// unlocked on success, [4..8] laps per race, [9..13] jerkiness per race.
	/// </summary>
	private int[] championshipData = new int[30];
	/// <summary>
	/// Loaded from chrcooh. Entry race+1 is the scene loaded after the current race.
	/// </summary>
	private string[] championshipChart = new string[10];
	/// <summary>
	/// fxl settings. Index 3 below 1 turns off directional shadows, index 4 is the screenshot size
	/// factor, and index 7 below 1 disables GI_Light.
	/// </summary>
	private float[] floats = new float[10];
	/// <summary>
	/// [0..2] are unused in the shown flow; [4] is the achievement banner, which OnGUI tweens
	/// toward a point just off [3].
	/// </summary>
	private LTRect[] rexs = new LTRect[10];
	
	/// <summary>
	/// Slot 0..24 of the last reported achievement. It selects the banner text and the
	/// achievementPrefs entry.
	/// </summary>
	private int achievementzId = 0;
	
	/// <summary>
	/// chachv array with one slot per achievement. An empty slot means that achievement has not
	/// been reported yet.
	/// </summary>
	private string[] achievementPrefs = new string[40];
	
	
	/// <summary>
	/// The branch order matters: chrac, then chrchx, then chrchm each overwrite sceneType, so a
	/// championship wins over a challenge and a challenge wins over the menu modes.
	/// </summary>
	public virtual void Awake () {	
		if (PlayerPrefsX.GetBool("nhtmd")) nightMode=true;

		if (PlayerPrefs.HasKey("chrac")) {	
			charInfo=PlayerPrefsX.GetIntArray("chrac");
			if (charInfo[3]==0) { sceneType=GameType.Arcade; aiJerkiness=charInfo[4];}
			if (charInfo[3]==1) sceneType=GameType.TimeTrial;
			if (charInfo[3]==2) { sceneType=GameType.Drift; aiJerkiness=charInfo[4];}
			((dt)FindObjectOfType(typeof(dt))).isCareerMode=false;
		}
		// Writes an all-false 15-entry chrbbs array so the Boss win path in Finished can always
		// read and index it.
		if (!PlayerPrefs.HasKey("chrbbs")) {
			bool[] bbs = new bool[15];
			PlayerPrefsX.SetBoolArray("chrbbs",bbs);
		}
		if (PlayerPrefs.HasKey("chrchx")) {	
			chlinfo=PlayerPrefsX.GetIntArray("chrchx");
			sceneType=GameType.Challenge;
			if (chlinfo[0]==0) challengeType=Challenges.Hummingbird;
			if (chlinfo[0]==1) challengeType=Challenges.GreenDiamond;
			if (chlinfo[0]==2) challengeType=Challenges.Flow;
			if (chlinfo[0]==3) challengeType=Challenges.Firefly;
			if (chlinfo[0]==4) challengeType=Challenges.Blu; 
			if (chlinfo[0]==5) challengeType=Challenges.Shappire; 
		}
		// Championship setup: scene, lap count and jerkiness all follow the current race index in
		// championshipData[1].
		if (PlayerPrefs.HasKey("chrchm")) {
			championshipData=PlayerPrefsX.GetIntArray("chrchm");
			championshipChart=PlayerPrefsX.GetStringArray("chrcooh");
			sceneType=GameType.Championship;
			// The next scene is chart entry race+1, so race 0 points at chart[1]. ShowMenuz
			// compares this name to portal scenes to choose between Next Race and Back to the
			// Portal.
			portalName=championshipChart [championshipData [1] + 1];
			((dt)FindObjectOfType(typeof(dt))).isChampionship=true;
			// Race 2, for example, takes its laps from index 6 and its jerkiness from index 11.
			if (championshipData[1]==0) { lapCount=championshipData[4]; aiJerkiness=championshipData[9]; }
			if (championshipData[1]==1) { lapCount=championshipData[5]; aiJerkiness=championshipData[10]; }
			if (championshipData[1]==2) { lapCount=championshipData[6]; aiJerkiness=championshipData[11]; }
			if (championshipData[1]==3) { lapCount=championshipData[7]; aiJerkiness=championshipData[12]; }
			if (championshipData[1]==4) { lapCount=championshipData[8]; aiJerkiness=championshipData[13]; }
		}	

		Screen.showCursor=false;	
		Screen.lockCursor=true;	
		musicier=GameObject.Find("Musicer");
		camListener =(AudioListener) Camera.main.GetComponent(typeof(AudioListener));
		if (PlayerPrefs.HasKey("chrchl"))	 playedChallenges=PlayerPrefsX.GetBoolArray("chrchl"); else PlayerPrefsX.SetBoolArray("chrchl",playedChallenges);
		// Loaded for every scene type because Start and LateUpdate index it unconditionally.
		floats = PlayerPrefsX.GetFloatArray("fxl");
		if (!GameObject.Find("RadioSource")) {
			GameObject radioSource = new GameObject("RadioSource"); radioSource.AddComponent(typeof(AudioSource)); }

		// Every later spawning branch uses mainCamera and crg, so only non-Portal scenes look them
		// up.
		if (sceneType!=GameType.Portal) {
			mainCamera = (SmoothFollow) Camera.main.GetComponent(typeof(SmoothFollow));
			cutSceneCam=GameObject.Find("CutSceneCam").camera;	
			camListener =(AudioListener) mainCamera.gameObject.GetComponent(typeof(AudioListener));
			// The race camera stays silent until StartCounting re-enables this listener after the
			// cut-scene.
			camListener.enabled=false;					
			crg = (CoreGUI) FindObjectOfType(typeof(CoreGUI));
			// Kept so FinalLapPlayer can return to the track music after its jingle.
			awakeMusic=musicier.audio.clip;
		}			
		if (sceneType==GameType.Portal) {
			if (PlayerPrefs.HasKey("chfrk"))	 playedTracks=PlayerPrefsX.GetBoolArray("chfrk"); else PlayerPrefsX.SetBoolArray("chfrk",playedTracks);
			if (PlayerPrefs.HasKey("chinf"))	 charInfo=PlayerPrefsX.GetIntArray("chinf");
		}
		if ( sceneType==GameType.Story || sceneType==GameType.Championship) {


			// Without chinf nothing is spawned here, and the lookups below only find karts already
			// placed in the scene.
			if (PlayerPrefs.HasKey("chinf")) {
				charInfo=PlayerPrefsX.GetIntArray("chinf");					
				unlockedTracks=PlayerPrefsX.GetBoolArray("chrtrx");										
				GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [7].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
				mainCamera.target=playerKart.transform.FindChild("AudioPosser");
				((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[4]);
				// counter advances every iteration, so opponent prefab j lands in slot j. The
				// player's own index is skipped; when j reaches 6 and the player is not character
				// 7, prefab 7 fills the slot charInfo[0] left empty.
				for (int j=0;j<initPosition.Length-1;j++) {
					counter++;	
					if (j != charInfo [0]) Instantiate (opponentPrefab [j], initPosition [counter].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
					if (charInfo[0] != 7 && j == 6) Instantiate (opponentPrefab [7], initPosition [charInfo[0]].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
				
				}
			}
					// These lookups must follow instantiation so that opponents and player include
					// the karts spawned above before EnableMe freezes them.
					opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
					player  = (Kart) FindObjectOfType(typeof(Kart));
					player.audio.pitch = 0.2f;
					EnableMe(false,true);
					InitFinishRect();					
					InitNames();
					lapTimers=new float[lapCount+1];
					foreach (AIKart ai in opponents) { 
						ai.retardnessOffset=aiRetardnessOffset; 
						ai.randomRetardness=aiWPRetardnessOffset; 
					}			
					if (PlayerPrefs.HasKey("chfrk")) {	playedTracks=PlayerPrefsX.GetBoolArray("chfrk"); } else PlayerPrefsX.SetBoolArray("chfrk",playedTracks);
		}//if (sceneType==GameType.Story)

		if (sceneType==GameType.Boss) {
			if (PlayerPrefs.HasKey("chinf")) {
				charInfo=PlayerPrefsX.GetIntArray("chinf");					
				GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [1].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
				mainCamera.target=playerKart.transform.FindChild("AudioPosser");
				((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[4]);
				// The boss uses opponentPrefab[levelId] at slot 0 and receives its weapons, throw
				// rate and battery from this component's fields.
				GameObject bossKart= (GameObject)Instantiate (opponentPrefab [levelId], initPosition [0].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
				((AIKart)bossKart.GetComponent(typeof(AIKart))).bossWeapons=bossWeapons;
				((AIKart)bossKart.GetComponent(typeof(AIKart))).throwRate=throwRate;
				((AIKart)bossKart.GetComponent(typeof(AIKart))).isBoss=true;
				((AIKart)bossKart.GetComponent(typeof(AIKart))).battery=bossBattery;
			}			
			opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			InitFinishRect();					
			lapTimers=new float[lapCount+1];
		}



		if (sceneType==GameType.Challenge) {
			// The challenge branch takes jerkiness from chlinfo; lap count is set inside
			// InitPlayerPosition.
			aiJerkiness=chlinfo[1];

			if (challengeType==Challenges.Hummingbird) InitPlayerPosition("Alone");	
			if (challengeType==Challenges.GreenDiamond) { 
				InitPlayerPosition("Alone"); 
				targetDiamonds=30; 
				GameObject.Find("GreenDiamond").SetActiveRecursively(true);
			}
			if (challengeType==Challenges.Flow) InitPlayerPosition("Robz"); 
			if (challengeType==Challenges.Firefly) { 
				InitPlayerPosition("Alone");
				GameObject.Find("NitroX").SetActiveRecursively(true);
			}
			if (challengeType==Challenges.Blu) { 
				InitPlayerPosition("Together");
				GameObject.Find("Blu").SetActiveRecursively(true);
				targetDiamonds=5;
			}
			if (challengeType==Challenges.Shappire) InitPlayerPosition("Bozz"); 
		}


		if (sceneType==GameType.Arcade) {
			// charInfo[5] is the racer count, and the player takes the last slot. With 4 racers
			// the player is in slot 3 and the loop runs j = 0..2.
			GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [charInfo[5]-1].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
			mainCamera.target=playerKart.transform.FindChild("AudioPosser");
			((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[1]);
			lapCount=charInfo[2];
			for (int j=0;j<charInfo[5]-1;j++) {
				counter++;	
				if (j != charInfo [0]) Instantiate (opponentPrefab [j], initPosition [counter].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
				// The extra prefab 7 appears only when the racer count exceeds 7, because j must
				// reach 6.
				if (charInfo[0] != 7 && j == 6 && charInfo[0]<7) Instantiate (opponentPrefab [7], initPosition [charInfo[0]].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));			
			}
			opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			InitFinishRect();					
			InitNames();
			lapTimers=new float[lapCount+1];
			foreach (AIKart ai in opponents) { ai.retardnessOffset=aiRetardnessOffset; ai.randomRetardness=aiWPRetardnessOffset; }			
		}


		if (sceneType==GameType.Drift) {
				
			GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [3].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
			mainCamera.target=playerKart.transform.FindChild("AudioPosser");
			((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[1]);
			lapCount=charInfo[2];
			// Limits the field to 2..4 racers, so the loop below spawns at most 3 opponents.
			// LateUpdate repeats the clamp every frame.
			charInfo[5]=Mathf.Clamp(charInfo[5],2,4);
			for (int j=0;j<charInfo[5]-1;j++) {
				counter++;	
				if (j != charInfo [0]) Instantiate (opponentPrefab [j], initPosition [counter].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
				if (charInfo[0] != 7 && j == 6 && charInfo[0]<7) Instantiate (opponentPrefab [7], initPosition [charInfo[0]].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));			
			}
			opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			// Drift removes the pickup objects, as TimeTrial and the "Alone" challenges also do.
			Destroy(GameObject.Find("Pickupable"));
			InitFinishRect();					
			InitNames();
			lapTimers=new float[lapCount+1];			
			// BroadcastMessage reaches this GameObject and its children, and DontRequireReceiver
			// keeps it from erroring when none handle IsDrifting.
			gameObject.BroadcastMessage("IsDrifting",true,SendMessageOptions.DontRequireReceiver);
			int id =0;
			// Each drafter entry is scaled in place. Example: 3 laps and jerkiness 3 turn 1500
			// into 1500*3*1.5 = 6750.
			foreach ( float f in  drafter) { drafter[id]*=lapCount*(aiJerkiness/2f);  id++; }
			foreach (AIKart ai in opponents) { 
				ai.retardnessOffset=aiRetardnessOffset; 
				ai.randomRetardness=aiWPRetardnessOffset; 
				ai.driftMode=true; 
			}			
		}//if (sceneType==GameType.Drift)

		//TimeTrial
		if (sceneType==GameType.TimeTrial) {
			// Time Trial reads chrac again and spawns only if that key exists, so there are no
			// opponents and opponents stays unset.
			if (PlayerPrefs.HasKey("chrac")) {
				charInfo=PlayerPrefsX.GetIntArray("chrac");
				GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition[0].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
				mainCamera.target=playerKart.transform.FindChild("AudioPosser");
				((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[1]);
				lapCount=charInfo[2];
				Destroy(GameObject.Find("Pickupable"));
				crg.isTimeTrial=true;
				crg.disablePowerUp=true;
				player  = (Kart) FindObjectOfType(typeof(Kart));
				player.audio.pitch = 0.2f;
				EnableMe(false,true);
				InitFinishRect();					
				((dt)GetComponent(typeof(dt))).isCareerMode=false;
				// Every waypoint is switched to time-trial behaviour, as in the "Alone" challenge
				// layout.
				waypoints=(Waypoint[]) FindObjectsOfType(typeof(Waypoint));
				foreach (Waypoint wp in waypoints) wp.isTimeTrial=true;
				lapTimers=new float[lapCount+1];
			}
		}
		// Night setup runs before Start, so Start sees turnOnLights and swaps in nightReflection.
		if (nightMode) InitNight();
		InitTribunes();		
	}

	/// <summary>
	/// Runs after every Awake, so the spawned karts already exist when it reads their stats.
	/// </summary>
	public virtual void Start () {
		if (performanceMode) QualitySettings.SetQualityLevel(2,true);
		Kart pl  = (Kart) FindObjectOfType(typeof(Kart));
		if (sceneType==GameType.Portal || sceneType==GameType.Story || 
		    sceneType==GameType.Boss || sceneType==GameType.Challenge || 
		    sceneType==GameType.Championship ) 	{			
			// A zero at charInfo[6] means no stats are stored yet, so the kart prefab's values are
			// saved. Otherwise the stored values override the kart, which carries upgrades between
			// races.
			if (charInfo[6]==0) {
				charInfo[6]=(int)pl.maxSpeed; 
				charInfo[7]=(int)pl.handling;  
				charInfo[9]=(int)pl.nos;
			}
			else {
				pl.maxSpeed=charInfo[6];
				pl.handling=charInfo[7];  
				pl.nos=charInfo[9];
				pl.maxNOS=charInfo[9];
			}

			PlayerPrefsX.SetIntArray("chinf", charInfo);	
		}
		
		
		// Boss and Portal scenes keep their AI jerkiness untouched.
		if (sceneType!=GameType.Boss && sceneType != GameType.Portal)
		foreach (AIKart aai in opponents) { aai.InitJerkiness(aiJerkiness); }
	
	
		
		
		if (nightMode) reflection=nightReflection;
		if (reflection) {
			Renderer[] rndrs;
			rndrs = (Renderer[])FindObjectsOfType (typeof(Renderer));
			foreach(Renderer rn in rndrs)
			{
				// Reflective materials are found by shader name and get the chosen cubemap in
				// _Cube. The first check covers only each renderer's main material, the loop
				// covers all of them.
				if (rn.material.shader==Shader.Find("Self-Illumin/Reflective") || rn.material.shader==Shader.Find("Glass Reflective")) rn.material.SetTexture("_Cube",reflection);
				foreach (Material mt in rn.materials) if (mt.shader==Shader.Find("Reflective/Diffuse") || mt.shader==Shader.Find("Glass Reflective") ) mt.SetTexture("_Cube",reflection);
			}
		}
						
		TextMesh[] textMeshes = (TextMesh[]) FindObjectsOfType(typeof(TextMesh));
		foreach (TextMesh te in textMeshes) if (te.name=="LCD") te.text="0";
		// A graphics option below 1 removes shadows from every directional light.
		if (floats[3]<1) {
			Light[] ligth = (Light[])FindObjectsOfType(typeof(Light));
			foreach (Light l in ligth) if (l.type==LightType.Directional) l.shadows=LightShadows.None;
		 }



		// Baseline for the money delta shown after a win in these modes.
		if (sceneType==GameType.Boss || sceneType==GameType.Story || sceneType==GameType.Challenge) awakeMoney=charInfo[2];
		wheelController =(WheelAligment[])FindObjectsOfType(typeof(WheelAligment));
		
		// Every wheel gets the skid effect prefabs, including those on opponents.
		foreach (WheelAligment wa in wheelController) {
			wa.shuriken=skidParticle;
			wa.SlipPrefab = skidParticle2;
		}
		
		if (turnOnLights) {
			Light[] lights = (Light[])FindObjectsOfType(typeof(Light));		
			foreach (Light l in lights) if (l.name=="CarLight") l.enabled=true;
		}		
		
		
		unlockedCars=PlayerPrefsX.GetBoolArray("chrbnx");	
		// Authentication is attempted only when LumosSocialGUI has a current user;
		// ProcessAchievement checks the same condition.
		if (LumosSocialGUI.currentUser!=null) Social.localUser.Authenticate (ProcessAuthentication);

		rexs [0] = new LTRect (Screen.width / 2 - 300, -300, 1000, 1000);
		rexs [1] = new LTRect (Screen.width / 2 - 300, Screen.height - 50, 1000, 1000);
		rexs [2] = new LTRect (Screen.width / 2 - 300, Screen.height + 100, 1000, 1000);
		
		rexs[3] = new LTRect( 40, 10,400,32 );
		// The achievement banner starts centred. OnGUI later slides it toward the top-left point
		// held in rexs[3].
		rexs[4] = new LTRect( Screen.width/2-200, Screen.height/2 - 40,400,32 );
		
		
		achievementPrefs = PlayerPrefsX.GetStringArray("chachv");
		
		
		if (sceneType==GameType.Story && levelId==30) ProcessAchievement("dscbs");
					
		if (sceneType==GameType.Portal) {
			// Each money threshold is reported only while its slot is still empty. 25000 money
			// reports m5 and m20 in the same pass.
			if (string.IsNullOrEmpty(achievementPrefs[17]) && charInfo[2]>5000) ProcessAchievement("m5");
			if (string.IsNullOrEmpty(achievementPrefs[18]) && charInfo[2]>20000) ProcessAchievement("m20");
			if (string.IsNullOrEmpty(achievementPrefs[19]) && charInfo[2]>50000) ProcessAchievement("m50");
			if (string.IsNullOrEmpty(achievementPrefs[20]) && charInfo[2]>100000) ProcessAchievement("m100");
		}
		// GI_Light must exist in the scene when this option is below 1, since Find's result is
		// used directly.
		if (floats[7]<1) GameObject.Find("GI_Light").SetActive(false);
	}
	
	
	// Night Mode: the night sky and fog colour, the night sound, and the car lights that Start
	// switches on; Start also swaps in nightReflection.
	public virtual void InitNight() {
		RenderSettings.skybox=nightSkyBox;
		RenderSettings.fogColor=nightFogColor;
		nightSound.SetActive(true);
		// Start reads this flag to enable every light named CarLight.
		turnOnLights=true;
	}
	
	
	/// <summary>
	/// Spawns the challenge field for a layout name: "Alone" is the player only, "Together" a full
	/// field, "Bozz" six fixed opponents, "Robz" and "Vertex" a single rival. Any other string
	/// spawns nothing.
	/// </summary>
	public virtual void InitPlayerPosition(string wut) {
		if (wut=="Alone" && PlayerPrefs.HasKey("chinf")) {
			charInfo=PlayerPrefsX.GetIntArray("chinf");
			GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [0].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
			mainCamera.target=playerKart.transform.FindChild("AudioPosser");
			((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(0);
			lapCount=chlinfo[2];
			Destroy(GameObject.Find("Pickupable"));
			// Solo challenges reuse the CoreGUI time-trial display and turn power-ups off.
			crg.isTimeTrial=true;
			crg.disablePowerUp=true;
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			InitFinishRect();					
			waypoints=(Waypoint[]) FindObjectsOfType(typeof(Waypoint));
			foreach (Waypoint wp in waypoints) wp.isTimeTrial=true;
			lapTimers=new float[lapCount+1];
		}		
			
			
			
		if (wut=="Together") {		
			charInfo=PlayerPrefsX.GetIntArray("chinf");
			GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [7].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
			mainCamera.target=playerKart.transform.FindChild("AudioPosser");
			((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[4]);
			((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[4]);			
			lapCount=chlinfo[2];
			for (int j=0;j<initPosition.Length-1;j++) {
				counter++;	
				if (j != charInfo [0]) Instantiate (opponentPrefab [j], initPosition [counter].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
				if (charInfo[0] != 7 && j == 6) Instantiate (opponentPrefab [7], initPosition [charInfo[0]].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
			}
			opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			InitFinishRect();					
			InitNames();
			lapTimers=new float[lapCount+1];
			// Jerkiness is applied here, in addition to the call Start makes for every Challenge
			// scene.
			foreach (AIKart ai in opponents) ai.InitJerkiness(aiJerkiness);		
			foreach (AIKart ai in opponents) { ai.retardnessOffset=aiRetardnessOffset; ai.randomRetardness=aiWPRetardnessOffset; }		
		}
		if (wut=="Bozz") {
			charInfo=PlayerPrefsX.GetIntArray("chinf");
			GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [7].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
			mainCamera.target=playerKart.transform.FindChild("AudioPosser");
			((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[4]);
			lapCount=chlinfo[2];
			// Prefabs 8..13 fill slots 0..5, because counter is still -1 when the challenge branch
			// calls this.
			for (int j=8;j<14;j++) {
				counter++;	
				Instantiate (opponentPrefab [j], initPosition [counter].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
	
			}
			opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			InitFinishRect();					
			InitNames();
			lapTimers=new float[lapCount+1];
			foreach (AIKart ai in opponents) { ai.retardnessOffset=aiRetardnessOffset; ai.randomRetardness=aiWPRetardnessOffset; }			
			crg.SearchPlayerAgain();
			foreach (AIKart ai in opponents) ai.InitJerkiness(aiJerkiness);		
		}
		
		if (wut=="Robz" || wut =="Vertex") {
			if (PlayerPrefs.HasKey("chinf")) {
				charInfo=PlayerPrefsX.GetIntArray("chinf");
				GameObject playerKart= (GameObject)Instantiate (playerPrefab [charInfo[0]], initPosition [1].position + Vector3.up * 5, Quaternion.Euler(awakeRotator));
				mainCamera.target=playerKart.transform.FindChild("AudioPosser");
				((Kart)playerKart.GetComponent(typeof(Kart))).SetThePowerUp(charInfo[4]);
				int charId=0;
				if (wut=="Robz") {
						// Rival by levelId: below 5 gives 8, 6–9 gives 9, 11–14 gives 10, 16–19
						// gives 11, 21–24 gives 12, above 25 a random 8..11. Exactly 5, 10, 15, 20
						// or 25 matches no branch and keeps charId 0.
						if (levelId < 5 ) charId = 8;
						if (levelId > 5 && levelId <10 ) charId = 9;																		if (levelId > 10 && levelId <15 ) charId = 10;
						if (levelId > 15 && levelId < 20 ) charId = 11;
						if (levelId > 20 && levelId < 25 ) charId = 12;						if (levelId > 25 ) charId = Random.Range(8,12);
				}
				if (wut=="Vertex") charId=13;
					// The rival starts in slot 0, ahead of the player in slot 1.
					GameObject rivalKart= (GameObject)Instantiate (opponentPrefab[charId], initPosition [0].position + Vector3.up * 10, Quaternion.Euler(awakeRotator));
				if (wut=="Robz")				((AIKart)rivalKart.GetComponent(typeof(AIKart))).InitJerkiness(aiJerkiness);	
			}
			lapCount=chlinfo[2];
			opponents = (AIKart[]) FindObjectsOfType(typeof(AIKart));
			player  = (Kart) FindObjectOfType(typeof(Kart));
			player.audio.pitch = 0.2f;
			EnableMe(false,true);
			InitFinishRect();					
			lapTimers=new float[lapCount+1];		
			// Marks the HUD as a boss level and makes it re-find the newly spawned player.
			crg.isBossLevel=true;
			crg.SearchPlayerAgain();
		}

	}
	
	
	public virtual void LateUpdate () {
		// Fades the captured start fader at a third of alpha per second, so a fully opaque fader
		// disappears after 3 s and is then destroyed.
		if (theFader) {
			if (theFader.guiTexture.color.a>0) {
					Color faderColor = theFader.guiTexture.color;
					faderColor.a-=Time.deltaTime/3;
					theFader.guiTexture.color = faderColor;
				} else Destroy (theFader);
		  }		

		// Green Diamond time-out: once |timer| reaches |vertexTime|, the result depends on whether
		// the diamond target was met.
		if (sceneType==GameType.Challenge && challengeType==Challenges.GreenDiamond && Mathf.Abs (timer) >= Mathf.Abs (vertexTime) && !b[1] && !b[2])  {
				if (player.diamonds>=targetDiamonds) {
					StartCoroutine(Finished(true)); player.ParkBrake(true); RegisterMe (player.currentRank, player.carId, GetMyTime()); player.enabled=false; b[4]=true; }
				else  { StartCoroutine(Finished(false)); player.ParkBrake(true); RegisterMe (player.currentRank, player.carId, GetMyTime()); player.enabled=false; b[5]=true; }
			}
				

		// Green Diamond ends early as soon as the target count is reached. Finished sets b[1] or
		// b[2] before its first yield, so these guards stop a second call in the next frame.
		if (sceneType==GameType.Challenge && challengeType==Challenges.GreenDiamond && player.diamonds>=targetDiamonds &&!b[1] && !b[2])  { StartCoroutine(Finished(true)); player.ParkBrake(true); RegisterMe (player.currentRank, player.carId, GetMyTime()); player.enabled=false; b[4]=true; }

	
			// After a result, player and AI components are forced off every frame, so nothing else
			// can re-enable driving.
			if (b[1] || b[2]) {
			if (player.enabled) player.enabled=false;
				foreach (AIKart ai in opponents) { if (ai.enabled) ai.enabled=false; }
			}

			if (sceneType==GameType.Drift) charInfo[5]=Mathf.Clamp(charInfo[5],2,4);
			
			if (sceneType==GameType.Challenge && !b[1] && !b[2] ) {
			// Hummingbird and Firefly fail when the time limit is reached before another finish
			// has been recorded.
			if (challengeType==Challenges.Firefly || challengeType==Challenges.Hummingbird)
			if (Mathf.Abs (timer) >= Mathf.Abs (vertexTime))  { StartCoroutine(Finished(false)); player.ParkBrake(true); RegisterMe (player.currentRank, player.carId, GetMyTime()); player.enabled=false; b[5]=true; }
			}


		// A skip key starts the countdown during the cut-scene, and it also starts once the
		// animation stops. StartCounting destroys cutSceneCam, which ends this branch.
		if (cutSceneCam) {
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown (KeyCode.JoystickButton3))
			if (cutSceneCam.animation.isPlaying && !IsInvoking("StartCounting") && !isInvoked) StartCoroutine("StartCounting");
			if (!cutSceneCam.animation.isPlaying && !IsInvoking("StartCounting") && !isInvoked) StartCoroutine("StartCounting");				
		}		
	
	
		
		// Fades the screenshot flash at one alpha unit per second and then clears the reference so
		// a new picture can be taken.
		if (screenshotFader) {
			Color screenshotColor = screenshotFader.guiTexture.color;
			screenshotColor.a-=Time.deltaTime;
			screenshotFader.guiTexture.color = screenshotColor;
			if (screenshotFader.guiTexture.color.a<0) { Destroy (screenshotFader); screenshotFader = null; }
		}
		
		// The filename is built from the day plus hour, minute and second. If that file already
		// exists the shot is skipped, so only one picture per second is kept.
		if (Input.GetButtonDown("Take A Picture") && !screenshotFader) { 
			if (!Directory.Exists("DCIM")) Directory.CreateDirectory("DCIM");
			screenshotCount=Random.Range(0,99999);
			screenshotFilename = "DCIM/DSC_" + System.DateTime.Now.Day + "_" + System.DateTime.Now.Hour + System.DateTime.Now.Minute +   System.DateTime.Now.Second + ".png";			
			// Captures at the floats[4] size factor, plays the shutter sound and starts the white
			// flash.
			if (!File.Exists(screenshotFilename)) { Application.CaptureScreenshot(screenshotFilename, (int)floats[4]); AudioSource.PlayClipAtPoint(sfx[2], transform.position); StartCoroutine(DrawWhiteItem()); }
			else screenshotCount=Random.Range(0,99999);			
		}
			

				if (animating) {
					// Moves the launcher each frame by a vector built from its own local position,
					// scaled by frame time.
					currentTexture.transform.Translate(new Vector3(currentTexture.transform.localPosition.x, currentTexture.transform.localPosition.y - 100, currentTexture.transform.localPosition.z) * Time.deltaTime * 2,Space.Self);
				}

				if (currentTexture) currentTexture.transform.rotation=Quaternion.Euler (transform.rotation.eulerAngles.x + -90, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
				
				if (started) {
					// timer freezes when counting turns false, while curTime keeps advancing.
					// Before the start both read as 00:00.00.
					if (counting) timer=startTime-Time.timeSinceLevelLoad;					
					curTime=Time.timeSinceLevelLoad-startTime;		
					timeString=GetTimeString(Mathf.Abs(timer));
				}
				else timeString=GetTimeString(0);
			
	
	}
	
	
	public virtual void OnGUI() {
		GUI.skin = skin;
		GUI.depth=1;
		// A quality level of 2 or lower shows the performance-mode notice; Start sets level 2 when
		// performanceMode is on.
		if(QualitySettings.GetQualityLevel()<=2) ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-300,Screen.height-35,1000,1000), "Performance Mode. Go to pause menu and set the graphic mode.", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		
		if (justGotAchievement) {
			// Once the banner stops tweening, a new 2-second move starts after a 3-second delay
			// toward a point 10% of rexs[3]'s size up and left of it.
			if (!LeanTween.isTweening(rexs[4])) LeanTween.move(rexs[4],new Vector2(rexs[3].rect.x-rexs[3].rect.width*0.1f,rexs[3].rect.y-rexs[3].rect.height*0.1f),2)
				.setDelay(3).setEase(LeanTweenType.easeInOutExpo); 
			GUI.Box(rexs[4].rect,AchievementStringTable(),achievementStyle);
		}
		
		// The track title shows until StartCounting sets b[0].
		if (!b[0] && sceneType != GameType.Portal)ShadowAndOutline.DrawOutline( new Rect(50,50,1000,1000), trackName, skin.GetStyle("Titler"), Color.white, Color.black, 5);
		
		// The goal hint shows only after the start and before any result.
		if (b[0] && sceneType==GameType.Challenge && !b[1] && !b[2] && !b[4] && !b[5]) { 
			if (challengeType==Challenges.Hummingbird || challengeType==Challenges.Firefly )ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-150,Screen.height-50,1000,1000), "Beat Vertex's time @ " + GetTimeString(vertexTime), skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
			if (challengeType==Challenges.GreenDiamond) ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-175,Screen.height-50,1000,1000), "Collect " + targetDiamonds + " Diamonds in less than " + GetTimeString(vertexTime), skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
			if (challengeType==Challenges.Blu) ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-175,Screen.height-50,1000,1000), "Collect " + targetDiamonds + " Crystals and get into first place", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
			if (challengeType==Challenges.Flow || challengeType==Challenges.Shappire)ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-100,Screen.height-50,1000,1000), "Beat them!", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		}
		
		if (b[4]) 	ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-100,Screen.height-180,1000,1000), "Mission Success! ", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		if (b[5]) 	ShadowAndOutline.DrawOutline( new Rect(Screen.width/2-80,Screen.height-180,1000,1000), "Mission Fail! ", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		if (b[1] || b[2]) {
			GUILayout.Window(0,new Rect(Screen.width/2-150,Screen.height-150,300,100), ShowMenuz, trackName);
			GUILayout.Window(1,new Rect(Screen.width-310,10,300,200), ShowTimez, "Times on " + trackName);
			if (sceneType!=GameType.TimeTrial) {
			// Each avatar tweens from entry i+opponents.Length+1 onto entry i. With 7 opponents,
			// rects 8..15 move onto 0..7 over 3 s. Avatars come from rankers starting at rank 1.
			for (int i=0;i<opponents.Length+1;i++) {
				if (!LeanTween.isTweening(rnkLt[i+opponents.Length+1])) LeanTween.move(rnkLt[i+opponents.Length+1],new Vector2(rnkLt[i].rect.x-rnkLt[i].rect.width*0.1f,rnkLt[i].rect.y-rnkLt[i].rect.height*0.1f),3).setEase(LeanTweenType.easeOutQuad); 				
				GUI.DrawTexture(rnkLt[i+opponents.Length+1].rect,crg.avatars[rankers[i+1]]);		
			}
			// currentRank is 1-based, so rank 1 shows rankTextures[0].
			GUI.DrawTexture(new Rect(50,50,150,150),crg.rankTextures[player.currentRank-1]);
				if (sceneType==GameType.Drift) {
					ShadowAndOutline.DrawOutline(new Rect(Screen.width/3-500,Screen.height-230,1500,1500), "Drift score : " + player.driftScore.ToString("f0"), skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
					if (player.driftScore>100000 && !unlockedCars[19]) ShadowAndOutline.DrawOutline( new Rect(Screen.width/3-200,Screen.height-250,1500,1500),  "CONGRATULATION! YOU JUST BEAT KYLE'S CHALLENGE!", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
				}//sceneType==GameType.Drift
			}//sceneType!=GameType.TimeTrial
		}//b[1] || b[2]
		
		
		if (b[1] && sceneType != GameType.Championship) {
			GUI.DrawTexture(new Rect(200,50,64,64),crg.textures[1]);
			ShadowAndOutline.DrawOutline( new Rect(275,55,1000,1000), "x " + finalMoney, skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 5);
		}
		// The championship score replaces the money line for either result.
		if (b[1] && sceneType==GameType.Championship || b[2] && sceneType==GameType.Championship) {
			ShadowAndOutline.DrawOutline( new Rect(275,55,1000,1000), "Championship Score : " + championshipData[0] + " / " + championshipData[2], skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
			if (b[3]) {
				ShadowAndOutline.DrawOutline(new Rect(Screen.width/3-500,Screen.height-230,1500,1500), "CONGRATULATION! YOU WIN THIS CHAMPIONSHIP!", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
				// championshipData[3] holds car id 8..13; subtracting 8 picks the matching enum
				// value, so 10 becomes Flow.
				ShadowAndOutline.DrawOutline(new Rect(Screen.width/3-500,Screen.height-200,1500,1500), ReturnWinnerName((Challenges)(championshipData[3]-8)) + " Has joined you!", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			}
		}
	}
	
	
	/// <summary>
	/// The window id is unused. In a championship, a next scene that is not one of the listed
	/// portal scenes means more races remain.
	/// </summary>
	public virtual void ShowMenuz(int id) {	
		if (sceneType==GameType.Championship) {			
			if (portalName!="sft_portal" && portalName!="sac_portal" && portalName!="shh_portal" && portalName!="stj_portal" && portalName!="spn_portal" && portalName!="s64_portal") {
				if (GUILayout.Button("Next Race")) { LevelLoadFade.FadeAndLoadLevel(portalName, Color.white, 3f); b[1]=false; b[2]=false; }
			} else
		 	if (GUILayout.Button("Back to the Portal")) { LevelLoadFade.FadeAndLoadLevel(portalName, Color.white, 3f); PlayerPrefs.DeleteKey("chrchm"); PlayerPrefs.DeleteKey("chrcooh"); b[1]=false; b[2]=false; }
			if (GUILayout.Button("Quit")) { LevelLoadFade.FadeAndLoadLevel("Main", Color.black, 3f); PlayerPrefs.DeleteKey("chrchm"); PlayerPrefs.DeleteKey("chrcooh"); b[1]=false; b[2]=false; }
			} else {
				// Restart reloads the same scene with the prefs untouched, so the same mode is set
				// up again.
				if (GUILayout.Button("Restart")) { LevelLoadFade.FadeAndLoadLevel(Application.loadedLevelName, Color.white, 3f); b[1]=false; b[2]=false; }	
				if (sceneType==GameType.Story || sceneType==GameType.Boss || sceneType==GameType.Challenge) 
				if (GUILayout.Button("Back to the Portal")) { LevelLoadFade.FadeAndLoadLevel(portalName, Color.white, 3f); PlayerPrefs.DeleteKey("chrchx"); b[1]=false; b[2]=false; b[4]=false; b[5]=false; }
				if (GUILayout.Button("Quit")) { 
					// Menu modes drop chrac so later scenes fall back to their own sceneType.
					if (sceneType==GameType.TimeTrial || sceneType==GameType.Arcade)  PlayerPrefs.DeleteKey("chrac"); 
					LevelLoadFade.FadeAndLoadLevel("Main", Color.black, 3f);	PlayerPrefs.DeleteKey("chrchx");	b[1]=false; b[2]=false; b[4]=false; b[5]=false;
				}
			
			}//else
	}
	public virtual void ShowTimez(int id) {
		// Lap duration is the difference of two running totals. Totals [0, 62.5, 121] give laps of
		// 62.5 and 58.5 s.
		float[] lapDurations = new float[lapTimers.Length];
		for (int i=1;i<lapDurations.Length;i++) { 		
			lapDurations[i]=lapTimers[i];			
			lapDurations[i]-=lapTimers[i-1]; 			
		}
		scroller=GUILayout.BeginScrollView(scroller);
		for (int i=1;i<lapTimers.Length;i++)  {
			GUILayout.Label("Lap " +  i.ToString() + " : " + GetTimeString(lapDurations[i]));
		}
		// The total is the live timer, not the last lap entry.
		GUILayout.Label("Total : " + GetTimeString(timer) );
		GUILayout.EndScrollView ();
	}	
	
	public virtual void ShowContestants(int id) {
		scroller=GUILayout.BeginScrollView(scroller);
		int counter=0;
		// Lists opponents.Length+1 names by rank starting at index 0, looking each up through
		// rankers.
		for (int i=0;i<opponents.Length+1;i++)  {
			GUILayout.Label( i.ToString() + ". "  + driverNames[rankers[i]]  );
			
		}
		GUILayout.EndScrollView ();
	}		
	
	
	
	
	/// <summary>
	/// Eight resting slots 100 px apart from x = 200, plus eight start rects at x = 0 that OnGUI
	/// animates onto them.
	/// </summary>
	public virtual void InitFinishRect() {
		rnkLt[0] = new LTRect(200,Screen.height/2-50,64,64);
		rnkLt[1] = new LTRect(300,Screen.height/2-50,64,64);
		rnkLt[2] = new LTRect(400,Screen.height/2-50,64,64);
		rnkLt[3] = new LTRect(500,Screen.height/2-50,64,64);
		rnkLt[4] = new LTRect(600,Screen.height/2-50,64,64);
		rnkLt[5] = new LTRect(700,Screen.height/2-50,64,64);
		rnkLt[6] = new LTRect(800,Screen.height/2-50,64,64);
		rnkLt[7] = new LTRect(900,Screen.height/2-50,64,64);
		rnkLt[8] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[9] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[10] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[11] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[12] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[13] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[14] = new LTRect(0,Screen.height/2-50,64,64);
		rnkLt[15] = new LTRect(0,Screen.height/2-50,64,64);
	}
	
	
	/// <summary>
	/// Index matches the car ids that RegisterMe stores in rankers.
	/// </summary>
	public virtual void InitNames() {
		driverNames[0]="Alex";
		driverNames[1]="Jack Flynn";
		driverNames[2]="The Frig";
		driverNames[3]="Clarity";
		driverNames[4]="Willy";
		driverNames[5]="Capt. Helepolis";
		driverNames[6]="Cuber";
		driverNames[7]="Crystal";
		driverNames[8]="Luke Smith";
		driverNames[9]="General Neville";
		driverNames[10]="Sin";
		driverNames[11]="Robz";
		driverNames[12]="Skypapa";
		driverNames[13]="Vertex";
		driverNames[14]="Rico Phalanx";
		driverNames[15]="Vaser";
		driverNames[16]="Maver";		
	}
	
	
	/// <summary>
	/// Random.Range with ints excludes 5, so each tribune hides 0..4 of its animated children. A
	/// tribune needs at least four Animation children.
	/// </summary>
	public virtual void InitTribunes() {
		foreach (GameObject go in tribunes ) {
			int randomizer = Random.Range(0,5);
			Component[] comps = go.gameObject.GetComponentsInChildren(typeof(Animation));
			for (int i=0;i<randomizer;i++)	comps[i].gameObject.SetActive(false);
		}	
	}
	
	
	/// <summary>
	/// Freezes or releases the player, its HUD components and every opponent. adjustRot first snaps
	/// each rigidbody to awakeRotator. Requires mainCamera to carry CoreGUI, dt, Minimap and a
	/// Speedo child.
	/// </summary>
	public virtual void EnableMe(bool enable, bool adjustRot) {
		if (adjustRot) {
			Quaternion carRot=Quaternion.identity;
			carRot.eulerAngles=awakeRotator;
			player.rigidbody.rotation=carRot;
		}
		player.ParkBrakeLite(!enable);
		player.enabled=enable;
		((Ranker)player.gameObject.GetComponent(typeof(Ranker))).enabled = enable;
		((CoreGUI)mainCamera.GetComponent(typeof(CoreGUI))).enabled=enable;
		((Speedo)mainCamera.transform.FindChild("Speedo").GetComponent(typeof(Speedo))).enabled=enable;			
		((dt)mainCamera.GetComponent(typeof(dt))).enabled=enable;
		((Minimap)mainCamera.GetComponent(typeof(Minimap))).enabled=enable;
		
		
		int a=0; 
		foreach (AIKart AI in opponents) {
			if (adjustRot) {
				Quaternion carRot=Quaternion.identity;
				carRot.eulerAngles=awakeRotator;
				AI.rigidbody.rotation=carRot;
			}
			AI.ParkBrakeLite(!enable);
			AI.enabled=enable;      
			((Ranker)AI.gameObject.GetComponent(typeof(Ranker))).enabled = enable;
			a++;
			
		}	
	}
	
	/// <summary>
	/// The AI is set to the opposite of enable for one second and then to enable. Finished passes
	/// false, so opponents keep driving for 1 s before stopping.
	/// </summary>
	public virtual IEnumerator  EnableMeForASec(bool enable) {
		
		player.enabled=enable;
		((Ranker)player.gameObject.GetComponent(typeof(Ranker))).enabled = enable;
		((CoreGUI)mainCamera.GetComponent(typeof(CoreGUI))).enabled=enable;
		((Speedo)mainCamera.transform.FindChild("Speedo").GetComponent(typeof(Speedo))).enabled=enable;			
		((dt)mainCamera.GetComponent(typeof(dt))).enabled=enable;
		((Minimap)mainCamera.GetComponent(typeof(Minimap))).enabled=enable;
		
		foreach (AIKart AI in opponents) { AI.enabled=!enable; ((Ranker)AI.gameObject.GetComponent(typeof(Ranker))).enabled = !enable;	}	
		
		yield return new WaitForSeconds(1);			
		foreach (AIKart AI in opponents) { AI.enabled=enable;  ((Ranker)AI.gameObject.GetComponent(typeof(Ranker))).enabled = enable; }	
	}
	
	
	
	/// <summary>
	/// The white flash appears 0.5 s after the capture is requested, and LateUpdate fades it out.
	/// </summary>
	public virtual IEnumerator DrawWhiteItem() {
		yield return new WaitForSeconds(0.5f);	
		screenshotFader = DrawFader();
	}	
	
	
	/// <summary>
	/// Runs the start sequence. Counting from the call, the race and timer begin after about 3.8 s:
	/// 0.5 + 0.1 + 0.8 + 0.8 + 0.8 + 0.8.
	/// </summary>
	public virtual  IEnumerator  StartCounting() {	
		isInvoked =true;				
		yield return new WaitForSeconds(0.5f);	
		// dt supplies a captured-screen fader, which LateUpdate fades over about 3 s.
		if (!theFader) theFader =  dt.DrawCapturedFader();
		Quaternion robboRotation = Quaternion.Euler (player.transform.rotation.eulerAngles.x, player.transform.rotation.eulerAngles.y+180, player.transform.rotation.eulerAngles.z );
		GameObject roboto=null;
		Renderer robotoRenderer=null;
		// Spawns one robot starter at the player's preferredRoboto offset, turned to face the
		// player.
		if (!GameObject.Find("Robbo4Start(Clone)")) {		
			Vector3 playerPoz = player.transform.TransformPoint(player.preferredRoboto);
			roboto=(GameObject)Instantiate (robboStarter, playerPoz, robboRotation);	
			robotoRenderer=(Renderer)( roboto.transform.Find("Root/RHand/Traffic Light_01")).GetComponent(typeof(Renderer));
			roboto.renderer.material.SetTexture("_Cube",reflection);
		}		
		yield return new WaitForSeconds (0.1f);
		if (cutSceneEnabler.Length>0)
		foreach (GameObject g in cutSceneEnabler) g.SetActive(!g.active);
		// Destroying the cut-scene camera ends LateUpdate's skip check, and b[0] switches OnGUI
		// from title to race display.
		Destroy (cutSceneCam.gameObject);
		b [0] = true;
		camListener.enabled=true;
		
		AudioSource.PlayClipAtPoint (sfx [0], transform.position);	
		yield return new WaitForSeconds (0.8f);
		animating=false;	
		
		yield return new WaitForSeconds (0.8f);		
		
		GameObject launcher=null;
		if (!GameObject.Find("GOLauncherEX(Clone") && goLauncherCounter==0)	{
			goLauncherCounter=1;
			launcher=(GameObject)Instantiate (goLauncher, transform.position, Quaternion.Euler (transform.rotation.eulerAngles.x+-90, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z));
				launcher.transform.parent=transform;
				launcher.transform.position=new Vector3(transform.localPosition.x,transform.localPosition.y-8,transform.localPosition.z);
		}
		
		// First light stage: illumination texture 0 with a random sfx from indices 3..6.
		robotoRenderer.material.SetTexture("_Illum",robboTextures[0]);
		AudioSource.PlayClipAtPoint (sfx [Random.Range(3,7)], transform.position, 1f);	
		AudioSource.PlayClipAtPoint (sfx [0], transform.position);
		yield return new WaitForSeconds (0.8f);	
		animating=false;
		
		yield return new WaitForSeconds (0.8f);
		
		// Karts and HUD are released at the same moment startTime is taken, so timer starts at
		// zero.
		EnableMe (true, false );	
		counting = true;
		started = true;
		startTime = Time.timeSinceLevelLoad;	
		curTime -= startTime;
		currentTexture=launcher;
		currentTexture.renderer.enabled=true;
		animating=true;
		
		// Final light stage: texture 1 and sfx[1] as the race begins.
		robotoRenderer.material.SetTexture("_Illum",robboTextures[1]);
		AudioSource.PlayClipAtPoint (sfx [1], transform.position);
		yield return new WaitForSeconds (0.3f);
		
		( (Animator)roboto.GetComponent(typeof(Animator))).SetBool("fuck",true);
		animating =false;
		yield return new WaitForSeconds (0.8f);
		animating=true;
		// The robot and then the launcher are removed after their exit animations.
		Destroy(roboto);
		yield return new WaitForSeconds (2);		
		animating=false;			
		currentTexture=null;
		Destroy( launcher.gameObject);
	}
	
	/// <summary>
	/// Ends the race for both results. Setting b[1] or b[2] before the first yield is what stops
	/// LateUpdate from calling this again.
	/// </summary>
	public virtual IEnumerator Finished(bool won) {
		musicier.audio.Stop();
		musicier.transform.parent=null;
		musicier.audio.pitch=1;		
		Screen.lockCursor=false;
		Screen.showCursor=true;
		
		for (int i=0;i<tribunes.Length;i++) {
			// One random confetti prefab spawns above each tribune.
			Transform conf = (Transform)Instantiate(confetti[RandomMeValue (confetti.Length)],tribunes[i].transform.position+Vector3.up*20+Vector3.left,Quaternion.Euler(-90,180,0));		
		}
		counting=false;
		// Destroying the race listener lets the winning camera's audio take over.
		Destroy (camListener);
	
		winningCam.gameObject.SetActive(true);
		mainCamera.camera.enabled=false;		
		StartCoroutine(EnableMeForASec(false));
		
		// Drift scores go to a leaderboard id built from "drift-" and the scene name, only with a
		// signed-in user.
		if (sceneType==GameType.Drift && LumosSocialGUI.currentUser!=null) {
			long score = System.Convert.ToInt64(player.driftScore);	
			Social.ReportScore (score, "drift-" + Application.loadedLevelName, result => {	
				if (result) Debug.Log ("Successfully reported SCORE progress");
				else Debug.Log ("Failed to report SCORE");
			});			
		}

		
		
		if (!won) {
			if (sceneType==GameType.Championship) {
				// Losing still scores by rank: 2nd 88, then 12 fewer per place down to 8th 16.
				// Rank 1 adds nothing in this path.
				if (player.currentRank==2) championshipData[0]+=88;
				if (player.currentRank==3) championshipData[0]+=76;
				if (player.currentRank==4) championshipData[0]+=64;
				if (player.currentRank==5) championshipData[0]+=52;
				if (player.currentRank==6) championshipData[0]+=40;
				if (player.currentRank==7) championshipData[0]+=28;
				if (player.currentRank==8) championshipData[0]+=16;
				// A portal or Main next scene means this was the final race. Reaching the target
				// unlocks car championshipData[3]; otherwise the race index advances.
				if (portalName=="sft_portal" || portalName=="Main" || portalName=="sac_portal" || portalName=="shh_portal" || portalName=="stj_portal" || portalName=="spn_portal" || portalName=="s64_portal") {
					if (championshipData[0]>=championshipData[2]) {
						unlockedCars[championshipData[3]]=true;
						PlayerPrefsX.SetBoolArray("chrbnx",unlockedCars);
						b[3]=true;
						AudioSource.PlayClipAtPoint(sfx[8], transform.position);	
					}		
				} 	else championshipData[1]++;
				PlayerPrefsX.SetIntArray("chrchm",championshipData);				
			}
			
			// Only these four challenges raise the fail flag here; Hummingbird and Firefly rely on
			// LateUpdate's time-out.
			if (challengeType==Challenges.Flow || challengeType==Challenges.Shappire) {  b[5]=true; AudioSource.PlayClipAtPoint(sfx[9], transform.position); }
	
			if (challengeType==Challenges.GreenDiamond || challengeType==Challenges.Blu) {  b[5]=true; AudioSource.PlayClipAtPoint(sfx[9], transform.position); }		
		
			b[2]=true; 
			musicier.audio.PlayOneShot(winningMusic[1]); 		
			// The loss jingle plays to its end before the menu music loops.
			yield return new WaitForSeconds(winningMusic[1].length);					
			musicier.audio.clip=winningMusic[2]; musicier.audio.Play();		
			} else { //WON
			
			b[1]=true;				
			
			if (sceneType==GameType.Story) {
				// Story wins add one to charInfo[1] and add rewards to the money.
				charInfo[1]=charInfo[1]+1;
				charInfo[2]=charInfo[2]+rewards;
			}
			
			if (sceneType==GameType.Arcade && PlayerPrefs.HasKey("chinf")) {
				charInfo=PlayerPrefsX.GetIntArray("chinf"); awakeMoney=charInfo[2];
				// Integer payout: rewards 100, jerkiness 2 and 3 laps add 100*2*3/10 = 60.
				charInfo[2]=charInfo[2]+rewards*aiJerkiness*lapCount/10;
				finalMoney=charInfo[2]-awakeMoney;
				PlayerPrefsX.SetIntArray("chinf", charInfo);
			}
			
			if (sceneType==GameType.Drift) {
				if (PlayerPrefs.HasKey("chinf")) { charInfo=PlayerPrefsX.GetIntArray("chinf"); awakeMoney=charInfo[2];			
				// Drift payout: rewards 100, jerkiness 2, 3 laps and score 30000 give (600 +
				// 3000)/10 = 360.
				charInfo[2]=(int)(charInfo[2] + (rewards * aiJerkiness * lapCount + player.driftScore/10)/10);
				finalMoney=charInfo[2]-awakeMoney;
				PlayerPrefsX.SetIntArray("chinf", charInfo); }				
				if (player.driftScore>100000 && !unlockedCars[19]) { unlockedCars[19]=true;	PlayerPrefsX.SetBoolArray("chrbnx",unlockedCars); }				
				if (player.driftScore>25000 && string.IsNullOrEmpty(achievementPrefs[12])) ProcessAchievement("d25");
				if (player.driftScore>50000 && string.IsNullOrEmpty(achievementPrefs[13])) ProcessAchievement("d50");
				if (player.driftScore>100000 && string.IsNullOrEmpty(achievementPrefs[14])) ProcessAchievement("d100");
				if (player.driftScore>200000 && string.IsNullOrEmpty(achievementPrefs[15])) ProcessAchievement("d200");
				if (player.driftScore>500000 && string.IsNullOrEmpty(achievementPrefs[16])) ProcessAchievement("d500");
			}
			
			if (sceneType==GameType.Boss) {
				bool[] bss = new bool[15];
				// The new array is replaced by the saved chrbbs, which Awake guaranteed exists.
				bss=PlayerPrefsX.GetBoolArray("chrbbs");
				bss[bossId]=true;
				bss[bossId+1]=true;
				PlayerPrefsX.SetBoolArray("chrbbs",bss);
				charInfo[2]=charInfo[2]+rewards;
				charInfo[5]=charInfo[5]+1;
			}
			
			
			// Story, Boss, Challenge and Championship wins save chinf. Only Story and Championship
			// also save the unlocked car or track.
			if (!debugMode && sceneType!=GameType.TimeTrial && sceneType!=GameType.Arcade && sceneType != GameType.Drift) {
				if (sceneType!=GameType.Boss && sceneType!=GameType.Challenge) {
					// A boss-unlock level unlocks car levelId instead of a track, and levels 14–16
					// report the s1–s3 achievements.
					if (unlockBoss)
						{ unlockedCars[levelId]=true; PlayerPrefsX.SetBoolArray("chrbnx",unlockedCars);
						if (levelId==14) ProcessAchievement("s1");
						if (levelId==15) ProcessAchievement("s2");
						if (levelId==16) ProcessAchievement("s3");
						}
					else
						{ unlockedTracks[levelId]=true;	playedTracks[levelId]=true; }
					PlayerPrefsX.SetBoolArray("chrtrx",unlockedTracks);
					PlayerPrefsX.SetBoolArray("chfrk",playedTracks);
				}
				// Money gained since Start, shown next to the coin icon in OnGUI.
				finalMoney=charInfo[2]-awakeMoney;
				PlayerPrefsX.SetIntArray("chinf", charInfo);	
				}
			
			if (sceneType==GameType.Championship) {
				// A win adds 100, then applies the same final-race check as the loss path.
				championshipData[0]+=100;
				if (portalName=="sft_portal" || portalName=="Main" || portalName=="sac_portal" || portalName=="shh_portal" || portalName=="stj_portal" || portalName=="spn_portal" || portalName=="s64_portal") {
					if (championshipData[0]>=championshipData[2]) {
						unlockedCars[championshipData[3]]=true;
						PlayerPrefsX.SetBoolArray("chrbnx",unlockedCars);
						b[3]=true;
						AudioSource.PlayClipAtPoint(sfx[8], transform.position);	
					}
				} else championshipData[1]++;
				PlayerPrefsX.SetIntArray("chrchm",championshipData);
			}
			
			if (sceneType==GameType.Challenge) {
				// Time challenges succeed only within the limit. A slower finish sets neither
				// success nor fail, and OnGUI shows no mission text.
				if (challengeType==Challenges.Hummingbird || challengeType==Challenges.Firefly)	
					if (Mathf.Abs (timer) <= Mathf.Abs (vertexTime))  { b[4]=true; AudioSource.PlayClipAtPoint(sfx[8], transform.position); playedChallenges[levelId]=true;	PlayerPrefsX.SetBoolArray("chrchl",playedChallenges); }
				
				if (challengeType==Challenges.GreenDiamond || challengeType==Challenges.Blu)	
					if (player.diamonds>=targetDiamonds) { b[4]=true; AudioSource.PlayClipAtPoint(sfx[8], transform.position); playedChallenges[levelId]=true;	PlayerPrefsX.SetBoolArray("chrchl",playedChallenges); }
					else { b[5]=true; AudioSource.PlayClipAtPoint(sfx[9], transform.position);	}
				
				if (challengeType==Challenges.Flow || challengeType==Challenges.Shappire)	{
					b[4]=true; AudioSource.PlayClipAtPoint(sfx[8], transform.position); playedChallenges[levelId]=true;	PlayerPrefsX.SetBoolArray("chrchl",playedChallenges);
				}
				
			}
			if (sceneType==GameType.Boss) {
				if (bossId==0) ProcessAchievement("beat-luke");
				if (bossId==1) ProcessAchievement("beat-neville");
				if (bossId==2) ProcessAchievement("beat-sin");
				if (bossId==3) ProcessAchievement("beat-robz");
				if (bossId==4) ProcessAchievement("beat-skypapa");
				if (bossId==5) ProcessAchievement("beat-vertex");
			}
			// Reaching the championship target reports the achievement for its unlocked car id
			// 8..13.
			if (sceneType==GameType.Championship && championshipData[0]>=championshipData[2]) {					
					if (championshipData[3]==8) ProcessAchievement("win-h");
					if (championshipData[3]==9) ProcessAchievement("win-g");
					if (championshipData[3]==10) ProcessAchievement("win-f");
					if (championshipData[3]==11) ProcessAchievement("win-fr");
					if (championshipData[3]==12) ProcessAchievement("win-b");
					if (championshipData[3]==13) ProcessAchievement("win-s");					
			}

			
			// Confetti spawns in front of and above the winning camera and is parented to it so it
			// stays in view.
			Transform conf3 = (Transform)Instantiate(confetti[RandomMeValue (confetti.Length)],winningCam.transform.position+winningCam.transform.forward*15+winningCam.transform.up*25,Quaternion.Euler(90,0,0));
			conf3.transform.parent=winningCam.transform;
			
			musicier.audio.PlayOneShot(winningMusic[0]); 		
			yield return new WaitForSeconds(winningMusic[0].length);	
			musicier.audio.clip=winningMusic[2]; musicier.audio.Play();		
			}//WON
	}
	
	/// <summary>
	/// rank indexes both arrays, so it must be below 9 to fit rankerTimes.
	/// </summary>
	public virtual void RegisterMe(int rank,int id, float time) {
		rankers[rank]=id;
		rankerTimes[rank]=GetTimeString(time);
	}
	
	/// <summary>
	/// lap must be 0..lapCount, the bounds of the lapTimers array sized in Awake.
	/// </summary>
	public virtual void RegisterMyTime(float time, int lap) {
		lapTimers[lap]=time;
	}
	
	/// <summary>
	/// After a 1 s delay, a cloth start line gets the finish texture; otherwise the start line is
	/// replaced by startLines[1] with the same position, rotation and scale.
	/// </summary>
	public virtual IEnumerator FinalLap() {
		yield return new WaitForSeconds (1);						
		if (startLines[0].transform.FindChild("InteractiveCloth")) {
			ClothRenderer startCloth = (ClothRenderer)startLines[0].transform.FindChild("InteractiveCloth").GetComponent(typeof(ClothRenderer));
			startCloth.material.mainTexture = finishTexture;
		} else {
			Vector3 startPos = startLines[0].transform.position;
			Quaternion startRot = startLines[0].transform.rotation;
			Vector3 startScale = startLines[0].transform.localScale;
			Destroy(startLines[0]);					
			GameObject finishLine = (GameObject)Instantiate(startLines[1],startPos,startRot);
			finishLine.transform.localScale=startScale;
			finishLine.transform.position=startPos;
		}
		
		isFinalLap=true;	
	}
	
	
	
	
	
	/// <summary>
	/// Plays jingle 3 at full volume, then restores the saved volume and the track music slightly
	/// faster at pitch 1.05. With change set, it also swaps the finish line as FinalLap does.
	/// </summary>
	public virtual IEnumerator FinalLapPlayer(bool change) {
		float awakeMusicVolume = musicier.audio.volume;
		// Waits one frame before touching the music.
		yield return null;		
		musicier.audio.Stop();
		musicier.audio.clip = winningMusic[3]; musicier.audio.volume = 1.0f;
		musicier.audio.Play();
		yield return new WaitForSeconds(winningMusic[3].length);
		musicier.audio.volume=awakeMusicVolume;
		musicier.audio.clip=awakeMusic; musicier.audio.Play();		
		musicier.audio.pitch=1.05f; 
		if (change) {
		
			yield return new WaitForSeconds (1);			
			
			
			if (startLines[0].transform.FindChild("InteractiveCloth")) {
				ClothRenderer startCloth = (ClothRenderer)startLines[0].transform.FindChild("InteractiveCloth").GetComponent(typeof(ClothRenderer));
				startCloth.material.mainTexture = finishTexture;
			} else {
				Vector3 startPos = startLines[0].transform.position;
				Quaternion startRot = startLines[0].transform.rotation;
				Vector3 startScale = startLines[0].transform.localScale;
				Destroy(startLines[0]);					
				GameObject finishLine = (GameObject)Instantiate(startLines[1],startPos,startRot);
				finishLine.transform.localScale=startScale;
				finishLine.transform.position=startPos;
			}
			
			
			isFinalLap=true;
		}//change
		
	}
	
	
	/// <summary>
	/// Returns the signed timer, negative while racing, which GetTimeString turns positive.
	/// </summary>
	public virtual float GetMyTime() { return timer; }
	
	public virtual void ResetPixel() {
		rex=new Rect(0,0,0,0);
		pixelInsets[0]=0;  
		pixelInsets[1]=0;  
		pixelInsets[2]=0;  
		pixelInsets[3]=0;
	}
	
	
	
	public virtual void UpdateInfo(int id, Transform go, float dst) { 
	}
	
	
	/// <summary>
	/// 125.456 s gives (int)125.456 = 125, 125/60 = 2 minutes and 5.456 s, so "02:05.46". Whole
	/// hours are dropped, so 3725 s also reads "02:05.00".
	/// </summary>
	public static string GetTimeString(float t) {
		t=Mathf.Abs(t);
		int minutes = (int)(t%3600)/60;
		float seconds = t%60;
		return minutes.ToString("00") + ":" + seconds.ToString("00.00");
	}
	
	
	/// <summary>
	/// Random.Range with ints returns 0..v-1 and is used to pick a confetti prefab.
	/// </summary>
	public static int RandomMeValue(int v) { return Random.Range(0,v); }
	
	/// <summary>
	/// Builds a full-screen white GUITexture from a 1×1 pixel. Callers fade its alpha and destroy
	/// it.
	/// </summary>
	public static GameObject DrawFader() {
		Texture2D shinyPixel = new Texture2D(1,1);
		shinyPixel.SetPixel(0,0,Color.white);
		shinyPixel.Apply();
		GameObject fader = new GameObject("CSader");
		fader.AddComponent(typeof(GUITexture));
		fader.transform.position =new Vector3(0.5f,0.5f,1000);
		fader.guiTexture.texture = shinyPixel;
		return fader;		
	}
	
	
	/// <summary>
	/// Returns null for any value outside the six challenges.
	/// </summary>
	public static string ReturnWinnerName(Challenges who) {
		if (who==Challenges.Hummingbird) return "Luke";
		if (who==Challenges.GreenDiamond) return "Neville";
		if (who==Challenges.Flow) return "Sin";
		if (who==Challenges.Firefly) return "Robz";
		if (who==Challenges.Blu) return "Skypapa";
		if (who==Challenges.Shappire) return "VERTEX";
		return null;
	}
	
	public virtual void ProcessAuthentication (bool success) {
		if (success) {
			Debug.Log("Authenticated, checking achievements");
			
			// Request loaded achievements, and register a callback for processing them
			Social.LoadAchievements (ProcessLoadedAchievements);
		}
		else Debug.Log("Failed to authenticate");
	}
	
	/// <summary>
	/// Only logs the count; loaded achievements are not merged into achievementPrefs.
	/// </summary>
	public virtual void ProcessLoadedAchievements (IAchievement[] achievements) {
		if (achievements.Length == 0)
			Debug.Log("Error: no achievements found");
		else Debug.Log("Got " + achievements.Length + " achievements");
	}

	/// <summary>
	/// Reports an achievement complete. The code below runs in the report callback only on success,
	/// after LumosSocialGUI's signed-in check.
	/// </summary>
	public virtual void ProcessAchievement(string id)
	{		
		if (LumosSocialGUI.currentUser==null) return;
		Social.ReportProgress(id, 100.0f, result => {
			if (result) {
				Debug.Log("Successfully reported achievement progress");
				// Maps each id to its slot 0..24. An unknown id leaves the previous achievementzId
				// in place.
				if (id=="beat-luke") achievementzId=0;
				if (id=="beat-neville") achievementzId=1;
				if (id=="beat-sin") achievementzId=2;
				if (id=="beat-robz") achievementzId=3;
				if (id=="beat-skypapa") achievementzId=4;
				if (id=="beat-vertex") achievementzId=5;
				
				if (id=="win-h") achievementzId=6;
				if (id=="win-g") achievementzId=7;
				if (id=="win-f") achievementzId=8;
				if (id=="win-fr") achievementzId=9;
				if (id=="win-b") achievementzId=10;
				if (id=="win-s") achievementzId=11;
				
				if (id=="d25") achievementzId=12;
				if (id=="d50") achievementzId=13;
				if (id=="d100") achievementzId=14;
				if (id=="d200") achievementzId=15;
				if (id=="d500") achievementzId=16;
				
				if (id=="m5") achievementzId=17;
				if (id=="m20") achievementzId=18;
				if (id=="m50") achievementzId=19;
				if (id=="m100") achievementzId=20;
				
				if (id=="s1") achievementzId=21;
				if (id=="s2") achievementzId=22;
				if (id=="s3") achievementzId=23;
				
				if (id=="dscbs") achievementzId=24;
					// Shows the banner and records the id in its slot, so the threshold checks in
					// Start and Finished stop reporting it.
					StartCoroutine(GotAchievement());
					achievementPrefs[achievementzId]=id;
					PlayerPrefsX.SetStringArray("chachv",achievementPrefs);
				
			}
			else Debug.Log("Failed to report achievement");
		});
	}
	/// <summary>
	/// Banner text for each slot 0..24, returning null for any other value.
	/// </summary>
	public virtual string AchievementStringTable() {
		if (achievementzId==0) return "Beaten Luke";
		if (achievementzId==1) return "Beaten Neville";
		if (achievementzId==2) return "Beaten Sin";
		if (achievementzId==3) return "Beaten Robz";
		if (achievementzId==4) return "Beaten Skypapa";
		if (achievementzId==5) return "Beaten VERTEX";

		if (achievementzId==6) return "Won Hummingbird Championship";
		if (achievementzId==7) return "Won Green Diamond Championship";
		if (achievementzId==8) return "Won Flow Championship";
		if (achievementzId==9) return "Won Firefly Championship";
		if (achievementzId==10) return "Won Blue Crystal Championship";		
		if (achievementzId==11) return "Won Shappire Championship";
		
		if (achievementzId==12) return "25,000 DRIFT SCORE!";
		if (achievementzId==13) return "50,000 DRIFT SCORE!";
		if (achievementzId==14) return "100,000 DRIFT SCORE!";
		if (achievementzId==15) return "200,000 DRIFT SCORE!";
		if (achievementzId==16) return "500,000 DRIFT SCORE!";
		
		if (achievementzId==17) return "Fringe";
		if (achievementzId==18) return "Radical Chic";
		if (achievementzId==19) return "Elites";
		if (achievementzId==20) return "Lakes of Money!";
		
		if (achievementzId==21) return "Hired Rico!";
		if (achievementzId==22) return "Hired Vaser!";
		if (achievementzId==23) return "Hired Maver!";
		
		if (achievementzId==24) return "Discovered Broadband Skyway";									
		return null;
	}
	
	/// <summary>
	/// Keeps the banner up for 10 s while OnGUI tweens it, and plays sfx[10] when it appears.
	/// </summary>
	public virtual IEnumerator GotAchievement() {	
		justGotAchievement=true;
		AudioSource.PlayClipAtPoint(sfx[10], transform.position);	
		yield return new WaitForSeconds(10);	
		justGotAchievement=false;
	}	
}
