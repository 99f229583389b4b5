/*
 * Runs one menu station in a kart hub scene; each instance's MenuTypes value decides what it opens
 * when the player-tagged kart drives into its trigger. Awake loads unlocks, settings and career
 * data from PlayerPrefs through PlayerPrefsX. The private `booleans` table then acts as the shared
 * state machine: OnGUI draws whichever windows and overlays are flagged, and LateUpdate polls
 * input, runs the character and track selectors and tweens the window rectangles in `rex`. A race
 * start runs StartNow, then the character selector, then GoToTrackChewser and TrackChewser, and
 * LoadTrex ends it by saving the choices and loading the race scene. ReturnForMainState copies the
 * current character and track to every instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Station kind, checked in the trigger handlers, LateUpdate and StartNow. Settings opens on a key
/// press while the hint shows. The other kinds play the portal animation on entry and act through
/// StartNow.
/// </summary>
public enum MenuTypes
{
Settings,
Start,
TimeTrial,
Arcade,
Exit
}

/// <summary>
/// One instance per station. The fields below include state that each instance keeps separately and
/// syncs only through ShareCurrentInformation.
/// </summary>
[AddComponentMenu("CORE/MenumanGUI")]
public class MenuMan : MonoBehaviour
{
public bool useUVMover = true;

public MenuTypes menuType;
/// <summary>
/// Camera targets. Awake overwrites slot 0 with the kart's "AudioPosser" child, and Escape from
/// character selection returns the camera there. Slot 1 is the target during character selection
/// and slot 2 during track selection.
/// </summary>
public Transform [] positioner;
/// <summary>
/// Played when a non-Settings station is entered; confetti plays when a character is confirmed.
/// </summary>
public ParticleSystem shuriken;
public ParticleSystem confetti;

//Types
public GameObject [] characters;
/// <summary>
/// Both this array and characters are indexed by curChar, which wraps over 0..19, so each needs 20
/// entries. The characters model is hidden while its car is locked, and the standing model is
/// hidden during the close car view.
/// </summary>
public GameObject [] standingCharacters;
/// <summary>
/// Its material's main texture is swapped to trackTextures[curTrack] on every track step.
/// </summary>
public Renderer trackMesh;
/// <summary>
/// Optional; shown and hidden together with the trigger hint.
/// </summary>
public GameObject textObj;
public bool useDefaultShader;
	
	public Texture lockedTexture;
	/// <summary>
	/// Shown on the TV object for an unlocked character; lockedTexture replaces it while the
	/// current character is locked.
	/// </summary>
	public Texture [] characterTexture;
	/// <summary>
	/// trackTextures, additionalTrackTextures and trackPreview are all indexed by curTrack, which
	/// ranges over 0..playableTracks.
	/// </summary>
	public Texture [] trackTextures;
	public Texture [] additionalTrackTextures;
	public Texture [] trackPreview;
	
	/// <summary>
	/// specialTextures and specialDescription are indexed by curSpec over 0..usableSpecials;
	/// trackNames and trackDistances follow curTrack.
	/// </summary>
	public Texture[] specialTextures;
	public string [] trackNames;
	public string [] trackDistances;
	public string[] specialDescription;
	
	public Texture [] mainTextures;
	
	/// <summary>
	/// Parallel to musicName; MusicPlayer wraps curMusic over musics.Length, so musicName needs at
	/// least as many entries.
	/// </summary>
	public AudioClip [] musics;
	public string [] musicName;

//Important
public GUISkin skin;
/// <summary>
/// The single Kart in the scene. It is disabled and park-braked while a window owns input, and
/// re-enabled when the window closes.
/// </summary>
private Kart kart;
/// <summary>
/// Flag table. Index 0 means a window has taken control, which hides the hint and blocks reopening.
/// The other indexes open windows or selectors: 1 start, 2 settings, 3 exit confirm, 4 information,
/// 5/6/7 character selection for Arcade/Career/Time, 8/9 track selection for Arcade/Time, 10 close
/// car view, 11 powerup chooser, 12 delete confirm, 13 music player.
/// </summary>
private bool[] booleans = new bool[40];

/// <summary>
/// These three arrays are replaced by whatever PlayerPrefsX loads, so their length follows the
/// saved data rather than these initial sizes.
/// </summary>
private bool[] unlockedCars = new bool[40];
private bool[] unlockedTracks = new bool[40];
private bool[] unlockedSpecials = new bool[20];

/// <summary>
/// Achievement ids to report to Social; the string "null" marks an entry as not earned.
/// </summary>
private string[] achievementPrefs = new string[40];
/// <summary>
/// Holds the highest selectable track index, not a count, because AdjustCharChewser decrements it
/// after counting. usableSpecials works the same way for curSpec.
/// </summary>
private int playableTracks;
private int usableSpecials;
private int unlockedCharacters;

public AudioClip[] sfx;

public Transform spawnPosition;

private bool showHint;
private bool isAnimating;
private bool fadeOut;

private bool nightMode;

private bool readyToPlay;
/// <summary>
/// Settings persisted under "fxl": 0 master volume, 1 quality level, 2 music volume, 3 shadow, 4
/// megapixels, 5 driftiness, 7 GI.
/// </summary>
private float[] floats = new float[10];

/// <summary>
/// Filled in Awake from the shader level; it stays empty when the level is none of 10, 20 or 30 and
/// above.
/// </summary>
private string pixelString = string.Empty;
/// <summary>
/// Live window rects and their targets. Slots 4-9 are the live rects drawn by OnGUI; they start
/// off-screen with zero size. Slots 0-3 and 10 are the centred sizes those live rects are tweened
/// toward.
/// </summary>
private LTRect[] rex = new LTRect[15];

/// <summary>
/// Re-read at the start of each OnGUI and used to index QualitySettings.names in the settings
/// window.
/// </summary>
private int qualityLevel = 3;

/// <summary>
/// Saved under "chinf". The career choice writes the character into slots 0 and 4, and StartNow
/// reads slot 3 to pick a portal level. arcadeCharInfo is saved under "chrac" by LoadTrex.
/// </summary>
private int[] charInfo = new int[40];
private int[] arcadeCharInfo = new int[40];

private AudioSource musicPlayer;
private GameObject tv;
private GameObject theFader;
private GameObject whiteFader;
private SmoothFollow cam;
private KeyboardOrbitJS camRotator;
private Animator _anim;
/// <summary>
/// Every MenuMan in the scene, this one included; ReturnForMainState pushes the current selection
/// to all of them.
/// </summary>
private MenuMan[] sharedMenuMens;

private int curChar;
private int curTrack;
/// <summary>
/// Laps, players, difficulty and mode are driven by OnGUI sliders and saved in LoadTrex; the slider
/// ranges are 2..10, 2..8, 1..8 and 0..1.
/// </summary>
private int curLap = 3;
private int curSpec;
private int curPlayer = 8;
private int curDifficulity = 2;
private int curMusic;
private int curMode;
/// <summary>
/// Time of the last left or right selector step. A new step needs more than 0.25 s to have passed,
/// so holding the axis scrolls at a steady rate instead of one step per frame.
/// </summary>
private float lastStepTime = -1f;

/// <summary>
/// Settings defaults, used only when no "fxl" entry exists yet.
/// </summary>
private int megapixels = 1;
private int enableShadow = 1;
private int driftiness = 2;
private int useGI = 1;

private GameObject halloweenObjects;
private Light[] halloweenLights;

/// <summary>
/// Order matters here. The kart and scene objects are looked up first, AdjustCharChewser loads the
/// unlock arrays, and only then are settings applied and the unlock and achievement rules checked
/// against those arrays.
/// </summary>
public void Awake ()
{
	// Removes these keys on every load, so the "chrac" selection and "nhtmd" night flag that
	// LoadTrex writes do not carry over into this visit.
	PlayerPrefs.DeleteKey("chrac");
	PlayerPrefs.DeleteKey("altv");
	PlayerPrefs.DeleteKey("chrchx");
	PlayerPrefs.DeleteKey("chrchm");
	PlayerPrefs.DeleteKey("chrcooh");
	PlayerPrefs.DeleteKey("nhtmd");

    // A Kart is required: its gameObject is used right away, so without one Awake throws here.
    kart = FindObjectOfType(typeof(Kart)) as Kart;
    
    // The kart's Ranker component is removed while it is driving around this scene.
    Destroy(kart.gameObject.GetComponent<Ranker>());
    
    positioner [0] = kart.transform.FindChild("AudioPosser");
    tv = GameObject.Find("TV");
    
    cam = (SmoothFollow)FindObjectOfType(typeof(SmoothFollow));
    camRotator = (KeyboardOrbitJS)FindObjectOfType(typeof(KeyboardOrbitJS));
    musicPlayer = GameObject.Find("Musicer").audio;
    _anim = GetComponent<Animator>();
    
    // When online with no Lumos user logged in, driving is disabled and the login window is shown
    // with a free cursor; otherwise the cursor is locked for driving.
    if ((Application.internetReachability != NetworkReachability.NotReachable) && (LumosSocialGUI.currentUser == null))
    {
    	kart.enabled = false;
		LumosSocialGUI.ShowWindow(LumosGUIWindow.Login);
		Screen.showCursor = true;
		Screen.lockCursor = false;
	}
    else
    {
    	Screen.showCursor = false;
		Screen.lockCursor = true;
	}
	
	AdjustCharChewser();
	
	sharedMenuMens = (MenuMan[])FindObjectsOfType(typeof(MenuMan));
	
	// Per PlayerPrefsX's default arguments, a missing "chinf" yields 40 zeros.
	charInfo = PlayerPrefsX.GetIntArray("chinf", 0 , 40);
	
	// With saved settings, the stored values are applied to the engine and truncated into the int
	// fields. Without them, the current state is captured and saved so the key exists on the next
	// run.
	if (PlayerPrefs.HasKey("fxl"))
	{
		floats = PlayerPrefsX.GetFloatArray("fxl");
		
		QualitySettings.SetQualityLevel((int)floats[1], true);
		AudioListener.volume = floats[0];
		musicPlayer.volume = floats[2];
		enableShadow = (int)floats[3];
		megapixels = (int)floats[4];
		driftiness = (int)floats[5];
		useGI = (int)floats[7];
	}
	else
	{
		floats[0] = AudioListener.volume;
		floats[1] = QualitySettings.GetQualityLevel();
		floats[2] = musicPlayer.volume;
		floats[3] = enableShadow;
		floats[4] = megapixels;
		floats[5] = driftiness;
		floats[7] = useGI;
		PlayerPrefsX.SetFloatArray("fxl", floats);
	}
	
	// A driftiness of 0 is treated as unset: it becomes 5 and is saved again. A file holding 0
	// therefore loads as 5, which the settings label shows as "Real Drift".
	if (floats[5] == 0)
	{
		floats[5] = 5;
		driftiness = (int)floats[5];
		PlayerPrefsX.SetFloatArray("fxl", floats);
	}
	
	InitRect();
	
	if (SystemInfo.graphicsShaderLevel == 10) pixelString = "Pixel Shader 1"; else if (SystemInfo.graphicsShaderLevel == 20) pixelString = "Pixel Shader 2"; else if (SystemInfo.graphicsShaderLevel >= 30) pixelString = "Pixel Shader 3";

	// Derived unlocks: character 17 once track 7 is unlocked, and character 18 once track 25 is.
	// Each one writes "chrbnx" immediately.
	if (unlockedTracks[7] && !unlockedCars[17])
	{
		unlockedCars[17] = true;
		unlockedCharacters ++;
		PlayerPrefsX.SetBoolArray("chrbnx", unlockedCars);
	}
	
	if (unlockedTracks[25] && !unlockedCars[18])
	{
		unlockedCars[18] = true;
		unlockedCharacters ++;
		PlayerPrefsX.SetBoolArray("chrbnx", unlockedCars);
		}
	
	// Character 7 is forced unlocked on every load.
	if (!unlockedCars[7])
	{
		unlockedCars[7] = true;
		PlayerPrefsX.SetBoolArray("chrbnx", unlockedCars);
	}
	
	// The achievement list is built from the unlock state only when "chachv" is absent. Later
	// loads read the stored list instead of rebuilding it.
	if (!PlayerPrefs.HasKey("chachv")){
	for (int x = 0; x < achievementPrefs.Length; x++) achievementPrefs[x] = "null";
	
	if (unlockedTracks[5])  achievementPrefs[0] = "beat-luke";
	if (unlockedTracks[10]) achievementPrefs[1] = "beat-neville";
	if (unlockedTracks[15]) achievementPrefs[2] = "beat-sin";
	if (unlockedTracks[20]) achievementPrefs[3] = "beat-robz";
	if (unlockedTracks[25]) achievementPrefs[4] = "beat-skypapa";
	if (unlockedTracks[30]) achievementPrefs[5] = "beat-vertex";
	if (unlockedCars[8] ) achievementPrefs[6]  = "win-h";
	if (unlockedCars[9] ) achievementPrefs[7]  = "win-g";
	if (unlockedCars[10]) achievementPrefs[8]  = "win-f";
	if (unlockedCars[11]) achievementPrefs[9]  = "win-fr";
	if (unlockedCars[12]) achievementPrefs[10] = "win-b";
	if (unlockedCars[13]) achievementPrefs[11] = "win-s";
	
	PlayerPrefsX.SetStringArray("chachv", achievementPrefs);
	}
	else achievementPrefs = PlayerPrefsX.GetStringArray("chachv");
    
    halloweenObjects = GameObject.Find("HalObj");
    // Collects every Light in the scene; SetUpLights changes only the ones with the expected name.
    halloweenLights = (Light[])FindObjectsOfType(typeof(Light));
    
    // When the month number is 10, the "HalObj" group is shown and the named lights are dimmed.
    // Otherwise the group is hidden if it was found and the lights are set to full intensity.
    if (System.DateTime.Today.Month.ToString() == "10") {
    	halloweenObjects.SetActive(true);
    	SetUpLights(false);
    	}
    	else {
    		if (halloweenObjects) halloweenObjects.SetActive(false);
    		SetUpLights(true);
    	}
}

/// <summary>
/// Lights named "HALLIGHT" get intensity 1.0 when turnOn is true and 0.2 when it is false; all
/// other lights are left unchanged.
/// </summary>
public void SetUpLights (bool turnOn)
{
	foreach(Light light in halloweenLights) {
	
	if (light.name == "HALLIGHT") {
		if (turnOn) {light.intensity = 1.0f;} else {light.intensity = 0.2f;}
}
}
}
        
/// <summary>
/// Exact comparison, so 0.99f returns false and only 1 returns true.
/// </summary>
public static bool ConvertFloatToBool(float f)
{
    return f == 1;
}

/// <summary>
/// Starts the chain ProcessAuthentication, then LoadAchievements, then ProcessLoadedAchievements,
/// then one ReAchievement per earned id.
/// </summary>
public void OnLogin () {
        Social.localUser.Authenticate(ProcessAuthentication);
    }

public void ProcessAuthentication (bool success) {
        if (success) {
        	Debug.Log("Authenticated, checking achievements");
            
            // Request loaded achievements, and register a callback for processing them
            Social.LoadAchievements (ProcessLoadedAchievements);
        }
        else
            Debug.Log("Failed to authenticate");
    }
   
    
/// <summary>
/// The loaded achievement list is only logged. Reporting walks achievementPrefs, so it runs even
/// when the server returned no achievements.
/// </summary>
public void ProcessLoadedAchievements (IAchievement[] achievements) {
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found "+gameObject.name);
        else
            Debug.Log("Got " + achievements.Length + " achievements "+gameObject.name);
            
        foreach (string achievement in achievementPrefs) if (achievement != "null") ReAchievement(achievement);
}

/// <summary>
/// Reports progress 100 for the id; `up` logs the result.
/// </summary>
public static void ReAchievement(string idx) {
Social.ReportProgress(idx, 100, up);
}
    
    internal static void up (bool result)
    {
        if (result)
            Debug.Log("Successfully reported achievement progress");
        else
            Debug.Log("Failed to report achievement");
    }
    
/// <summary>
/// With saved data, each unlock array is loaded and its true entries are counted. Without it,
/// defaults are seeded and saved: characters 0-7, tracks 0-4 and specials 0-6.
/// </summary>
public void AdjustCharChewser() {

if (PlayerPrefs.HasKey("chrbnx")) {
unlockedCars = PlayerPrefsX.GetBoolArray("chrbnx");

for (int i = 0; i < unlockedCars.Length - 1; i ++){
	if (unlockedCars[i]) unlockedCharacters ++;
}
}
else {
for (int c = 0; c < 8; c ++) unlockedCars[c] = true;
unlockedCharacters = 7;
PlayerPrefsX.SetBoolArray("chrbnx", unlockedCars);
}

if (PlayerPrefs.HasKey("chrtrx")) {
unlockedTracks = PlayerPrefsX.GetBoolArray("chrtrx");

for (int j = 0; j < unlockedTracks.Length; j ++){
	if (unlockedTracks[j]) playableTracks ++;
}
// Turns the count into the top index the selector may reach. For example, five unlocked tracks
// give 4, so curTrack wraps over 0..4.
playableTracks --;
}
else {
for (int d = 0; d < 5; d ++) unlockedTracks[d] = true;
playableTracks = 4;
PlayerPrefsX.SetBoolArray("chrtrx", unlockedTracks);
}

if (PlayerPrefs.HasKey("chrspx")) {
unlockedSpecials = PlayerPrefsX.GetBoolArray("chrspx");

for (int k = 0; k < unlockedSpecials.Length - 1; k ++){
	if (unlockedSpecials[k]) usableSpecials ++;
}
// Same conversion for powerups; the default 0..6 unlock gives usableSpecials 6.
usableSpecials --;
}
else {
for (int n = 0; n < 7; n ++) unlockedSpecials[n] = true;
usableSpecials = 6;
PlayerPrefsX.SetBoolArray("chrspx", unlockedSpecials);
}
}

/// <summary>
/// Targets are centred using the screen size at call time; on a 1280x720 screen rex[1] becomes
/// (490, 210, 300, 310). The live rects sit just off-screen with zero size, so each window grows in
/// when tweened. MusicPlayer's Return calls this again to reset every rect.
/// </summary>
public void InitRect() {
rex[0] = new LTRect (Screen.width/2 - 200, Screen.height/2 - 125, 475, 250);
rex[1] = new LTRect (Screen.width/2 - 150, Screen.height/2 - 150, 300, 310);
rex[2] = new LTRect (Screen.width/2 - 75, Screen.height/2 - 75, 200, 130);
rex[3] = new LTRect (Screen.width/2 - 225, Screen.height/2 - 125, 500, 275);

rex[4] = new LTRect (-50, 0, 0, 0);
rex[5] = new LTRect (0, -50, 0, 0);
rex[6] = new LTRect (Screen.width + 50, 0, 0, 0);
rex[7] = new LTRect (0, Screen.height + 50, 0, 0);
rex[8] = new LTRect (Screen.width/2 - 75, Screen.height/2 - 75, 0 , 0);
rex[9] = new LTRect (0, 0, 0, 0);
rex[10] = new LTRect (Screen.width/2 - 200, Screen.height/2 - 150, 450, 150);

}

/// <summary>
/// Only the "Player" tag counts. Settings stations only show the hint; the other kinds also open
/// their animator, play sfx[6] and start the shuriken effect.
/// </summary>
public void OnTriggerEnter (Collider col)
{
	if (col.gameObject.tag == "Player")
	{
		showHint = true;
		if (textObj) textObj.SetActive(true);
		
		if (menuType != MenuTypes.Settings)
		{
			_anim.SetBool("Open", true);
			audio.PlayOneShot(sfx[6]);
		
		shuriken.Play();
		}
	}
}

/// <summary>
/// Mirrors OnTriggerEnter, but the shuriken keeps playing.
/// </summary>
public void OnTriggerExit (Collider col)
{
	if (col.gameObject.tag == "Player")
	{
		showHint = false;
		if (textObj) textObj.SetActive(false);
		
		if (menuType != MenuTypes.Settings)
		{
			audio.PlayOneShot(sfx[6]);
			_anim.SetBool("Open", false);
		}
	}
}

/// <summary>
/// Runs several times per frame. Every window shares id 1, and each one reads its rect from the
/// live `rex` slot that LateUpdate tweens. GUI alpha is set to 0.9 for everything drawn after it.
/// </summary>
public void OnGUI()
{
	GUI.skin = skin;
	
	var alpha = 0.9f;
	var guiColor = GUI.color;
	guiColor.a = alpha;
	GUI.color = guiColor;
	
	qualityLevel = QualitySettings.GetQualityLevel();
	
	// The hint is drawn only while the kart is inside the trigger and no window has taken control.
	if (showHint && !booleans[0]) 
	{
	if (menuType == MenuTypes.Settings)
	ShadowAndOutline.DrawOutline(new Rect(Screen.width/2 - 150, Screen.height - 50, 1500, 1500), "[E], [Space], [Enter] to open the settings", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
	else ShadowAndOutline.DrawOutline(new Rect(Screen.width/2 - 150, Screen.height - 50, 1500, 1500), "Drive towards the portal", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
	}
	
	if (booleans[1])
	{
		GUILayout.BeginArea(rex[4].rect);
		GUILayout.Window(1, rex[4].rect, MainPhase, "Start Game");
		GUILayout.EndArea();
	}
	
	if (booleans[2])
	{
		GUILayout.BeginArea(rex[5].rect);
		GUILayout.Window(1, rex[5].rect, Settings, "Settings");
		GUILayout.EndArea();
	}
	
	if (booleans[3])
	{
		GUILayout.BeginArea(rex[6].rect);
		GUILayout.Window(1, rex[6].rect, ExitGame, "Are you sure ?");
		GUILayout.EndArea();
	}
	
	if (booleans[4])
	{
		GUILayout.BeginArea(rex[7].rect);
		GUILayout.Window(1, rex[7].rect, InformationWin, "Information");
		GUILayout.EndArea();
	}
	
	// Character selector overlay, shared by all three modes. The counter shows curChar + 1 over
	// 20, and a locked character gets its unlock message by index.
	if (booleans[5] || booleans[6] || booleans[7])
	{
		ShadowAndOutline.DrawOutline(new Rect(Screen.width/2 - 550, Screen.height - 50, 1500, 1500), "[Left or Right] to choose character | [3] to View car | [2] to Close View | [Enter or Space] to Proceed | [Esc] to Return", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, 10, 1500, 1500), (curChar + 1).ToString() + " / 20", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
		
		if (!unlockedCars[curChar])
		{
			if (curChar == 8) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Hummingbird championship to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 9) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Green Diamond championship to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 10) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Flow Crystal championship to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 11) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Firefly championship to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 12) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Blue Crystal championship to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 13) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Shappire championship to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 14) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Banned Character #1, because of fraud", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 15) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Banned Character #2, because a legend shouldn't enter.", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 16) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Banned Character #3, because obviously cheating.", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 17) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Play career mode to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 18) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Play more career mode to unlock", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
			if (curChar == 19) ShadowAndOutline.DrawOutline(new Rect(Screen.width/3 - 500, Screen.height - 80, 1500, 1500), "Win Drift Challenge (Get 100,000 DRIFT points in single race)", skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
		}
	}
	
	// Track info, shared by Arcade and Time track selection. The int cast truncates the lap
	// slider: a value of 3.7 gives 3 laps.
	if (booleans[8] || booleans[9])
	{
		GUI.DrawTexture(new Rect(10, 10, 128, 128), additionalTrackTextures[curTrack]);
		GUI.DrawTexture(new Rect(10, 140, 240, 135), trackPreview[curTrack]);
	
		ShadowAndOutline.DrawOutline(new Rect(140, 10, 1500, 1500), StageStringTable(curTrack), skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		ShadowAndOutline.DrawOutline(new Rect(140, 40, 1500, 1500), trackNames[curTrack], skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		ShadowAndOutline.DrawOutline(new Rect(140, 70, 1500, 1500), trackDistances[curTrack], skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		
		ShadowAndOutline.DrawOutline(new Rect(140, 100, 1500, 1500), "Laps : " + curLap.ToString(), skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		curLap = (int)GUI.HorizontalSlider(new Rect(240, 110, 100, 30), curLap, 2, 10);
		
		// The night toggle appears only for tracks where CheckNightMode is true; LoadTrex saves it
		// under the same check.
		if (CheckNightMode(curTrack)) nightMode = GUI.Toggle(new Rect(270, 170, 100, 50), nightMode, "Night Mode");
		
		ShadowAndOutline.DrawOutline(new Rect(Screen.width/2 - 350, Screen.height - 50, 1500, 1500), "[Left or Right] to choose track | [Enter or Space] to Proceed | [Esc] to Return" , skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
	}
	
	// Arcade-only options. The difficulty range 1..8 matches ReturnDifficulityNames.
	if (booleans[8])
	{
		ShadowAndOutline.DrawOutline(new Rect(350, 100, 1500, 1500), ReturnDifficulityNames(curDifficulity), skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		curDifficulity = (int)GUI.HorizontalSlider(new Rect(510, 110, 100, 30), curDifficulity, 1, 8);
		
		curPlayer = (int)GUI.HorizontalSlider(new Rect(510, 80, 100, 30), curPlayer, 2, 8);
		ShadowAndOutline.DrawOutline(new Rect(350, 70, 1500, 1500), "Players : " + curPlayer.ToString(), skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		
		// The truncating cast means mode 1 (Drift) is reached only at the far right end; 0.99
		// still reads as Arcade.
		curMode = (int)GUI.HorizontalSlider(new Rect(510, 150, 100, 30), curMode, 0, 1);
		if (curMode == 0) ShadowAndOutline.DrawOutline(new Rect(260, 140, 1500, 1500), "Arcade Mode", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
		if (curMode == 1) ShadowAndOutline.DrawOutline(new Rect(260, 140, 1500, 1500), "Drift Mode", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
	}
	
	// The powerup chooser uses a fixed top-right rect and is not tweened.
	if (booleans[11]) GUILayout.Window(1, new Rect(Screen.width - 260, 10, 250, 350), SpecialChewser, "Choose your powerup!");
	
	if (booleans[12]) GUILayout.Window(1, rex[8].rect, DeleteUser, "Are you sure ?");
	if (booleans[13]) GUILayout.Window(1, rex[9].rect, MusicPlayer, "Musics");
}

public void MainPhase(int i)
{
}

/// <summary>
/// One scroll position is shared by the settings, credits, help, system and powerup views, so each
/// of them opens at the offset another one left.
/// </summary>
private Vector2 scroller;

/// <summary>
/// Sliders write straight to the live engine values. Only Save persists them through
/// SaveSettings(true); Return closes the window and keeps the live changes unsaved.
/// </summary>
public void Settings(int i)
{
	scroller = GUILayout.BeginScrollView(scroller);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Main Volume");
		GUILayout.Label((AudioListener.volume).ToString("f2"));
		// The left end of this slider is 1 and the right end 0; the shadow and megapixel sliders
		// below are laid out the same way.
		AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 1, 0);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Music Volume");
		GUILayout.Label((musicPlayer.volume).ToString("f2"));
		musicPlayer.volume = GUILayout.HorizontalSlider(musicPlayer.volume, 0.8f, 0);
		GUILayout.EndHorizontal();
	
	
		GUILayout.BeginHorizontal();
		GUILayout.Label("Enable Shadow");
		if (enableShadow >= 0.9f) GUILayout.Label("On"); else GUILayout.Label("Off");
		// The int cast turns any value below 1 into 0, so shadows are on only when the slider sits
		// at its end.
		enableShadow = (int)GUILayout.HorizontalSlider(enableShadow, 1, 0);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Camera Megapixels");
		// A multiplier from 1 to 4. For example, a screen 1280 wide at 3 shows "3840 px".
		GUILayout.Label((Screen.width * megapixels).ToString("f0") + " px");
		GUILayout.EndHorizontal();
		megapixels = (int)GUILayout.HorizontalSlider(megapixels, 4, 1);
		GUILayout.Label("The size of screenshot file (Press C), it'll save to DCIM folder. DON'T SET IT TOO HIGH, IT MIGHT CRASH! Unless you have an expensive computer.", skin.GetStyle("Desc"));
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Driftiness");
		
		// Bands are tested in order, so a boundary value takes the earlier band: 5 is "Real
		// Drift", 10 is "Drift" and 15 is "Grip".
		if (driftiness <= 5) GUILayout.Label("Real Drift");
		else if (driftiness <= 10 && driftiness >= 5) GUILayout.Label("Drift");
		else if (driftiness <= 15 && driftiness >= 10) GUILayout.Label("Grip");
		else if (driftiness <= 20 && driftiness >= 15) GUILayout.Label("Real Grip");
		
		GUILayout.EndHorizontal();
		GUILayout.Label("REMEMBER! Works on anywhere, except main menu.");
		driftiness = (int)GUILayout.HorizontalSlider(driftiness, 1, 20);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Use Car Global Illumination");
		if (useGI <= 0) GUILayout.Label("OFF"); else GUILayout.Label("ON");
		GUILayout.EndHorizontal();
		GUILayout.Label("Only works on bright colored cars.");
		useGI = (int)GUILayout.HorizontalSlider(useGI, 0, 1);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Quality");
		GUILayout.Label(QualitySettings.names[qualityLevel]);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		// The quality level changes immediately; the label follows on the next OnGUI pass, when
		// qualityLevel is re-read.
		if (GUILayout.Button("Increase")) QualitySettings.IncreaseLevel(true);
		if (GUILayout.Button("Decrease")) QualitySettings.DecreaseLevel(true);
		GUILayout.EndHorizontal();
		
		// Each button swaps the settings flag for another window's flag and sets isAnimating, so
		// LateUpdate tweens the new window in.
		if (GUILayout.Button("Information"))
		{
			booleans[4] = true;
			booleans[2] = false;
			isAnimating = true;
			audio.PlayOneShot(sfx[1]);
		}
		
		if (GUILayout.Button("Delete User Data"))
		{
			booleans[2] = false;
			booleans[12] = true;
			
			isAnimating = true;
			audio.PlayOneShot(sfx[1]);
		}
		
		if (GUILayout.Button("Musics"))
		{
			booleans[2] = false;
			booleans[13] = true;
			
			isAnimating = true;
			audio.PlayOneShot(sfx[1]);
		}
		
		// Closes settings and hands over to the Lumos user window; booleans[0] stays set.
		if (GUILayout.Button("My Profile"))
		{
			booleans[2] = false;
			
			audio.PlayOneShot(sfx[1]);
			LumosSocialGUI.ShowWindow(LumosGUIWindow.UserDetail);
		}
	GUILayout.EndScrollView();
	GUILayout.BeginHorizontal();
	if (GUILayout.Button("Save")) SaveSettings(true);
	if (GUILayout.Button("Return")) SaveSettings(false);
	GUILayout.EndHorizontal();
}

/// <summary>
/// Selected information tab, kept between openings.
/// </summary>
private int toolbarInt = 0;
private string[] toolbarStrings = {"Credits", "Help", "System Info"};

public void InformationWin(int i)
{
	toolbarInt = GUILayout.Toolbar (toolbarInt, toolbarStrings, skin.GetStyle("Toolbar"));
	switch (toolbarInt) {
		case 0: ShowCredits(); break;
		case 1: ShowHelp(); break;
		case 2: ShowSystem(); break;
	}
}

/// <summary>
/// Static text. Return reopens settings and resets the information and settings rects to their
/// start values, so both tween in again next time.
/// </summary>
public void ShowCredits()
{
	scroller = GUILayout.BeginScrollView(scroller);
	GUILayout.Label("NiTRO RACER XD BUiLD 21 V1.2A October 14, 2013" + 
	"\n" +
	"\n" + "Created and Developed by Dana Q. AKA Captain Nimbus" + 
	"\n" + "Story Writer and Kart Design : Marlo V., Captain Nimbus" + 
	"\n" + "Crystal's Kart Design : *Bright--Comet on deviantArt" + 
	"\n" + "3D Models : Captain Nimbus" +
	"\n" +
	"\n" + "Music : Go Cart (Main Menu) by Ellis Ward (music.example)" +
	"\n" + "Boss Level Music : Hybrid Song by Orbix of Starline" + 
	"\n" + "In Game : Tessa, Rowan, Ellis Ward" +
	"\n" +
	"\n" + "Using : Unity3D 4.2, Detonator, PlayerPrefsX, LeanTween, Lumos Powered Social" +
	"\n" + "Skyboxes by Corvin, Mistral, Haru, Lena Falk"+ 
	"\n" + "Sorry for the stupid AI. It's Custom AIKart which is too simple."+ 
	"\n" + "Thanks to Niall Brandt for Physic based car code" + 
	"\n" + "Niall Brandt Physics based kart was remixed again by Captain Nimbus to add more realism" + 
	"\n" +
	"\n" + "Casts" +
	"\n" +
	"\n" + "Alex, Frig, Willy, Luke, Rico : Tomas P." +
	"\n" + "Capt. Helepolis, Sin : Marlo V." +
	"\n" + "Robz : Rowan" +
	"\n" + "Crystal, Clarity : Irene S." + 
	"\n" + "Jack, Neville, Skypapa : Oddcast TTS (http://www.oddcast.com/home/demos/tts/tts_example.php)" + 
	"\n" +
	"\n" + "Check out our blog for more games at studiogames.example" +
	"\n" + "Thanks for playing Nitro Racer XD!" +
	"\n" + "Hope you'll get a lot of fun with it!" +
	"\n" + "2013 JalroRix / SelleNor Inc.", skin.GetStyle("Desc"));
	GUILayout.EndScrollView();
	if (GUILayout.Button("Return"))
	{
			booleans[2] = true;
			booleans[4] = false;
			isAnimating = true;
			audio.PlayOneShot(sfx[2]);
			
			rex[7] = new LTRect (0, Screen.height + 50, 0, 0);
			rex[5] = new LTRect (0, -50, 0, 0);
	}
}

/// <summary>
/// Same Return handling as ShowCredits.
/// </summary>
public void ShowHelp ()
{
	scroller = GUILayout.BeginScrollView(scroller);
	GUILayout.Label("Hint : If you stuck somewhere, press [R] to respawn" +
	"\n" +
	"\n" + "<b> Controls </b>" +
	"\n" +
	"\n" + "[W,A,S,D] or [Arrow] to Control the car" +
	"\n" + "[Space] to handbrake" +
	"\n" + "[R] to Respawn" +
	"\n" + "[E] to use Weapon" +
	"\n" + "[Q] to use Rechargeable Special" +
	"\n" + "[1] to change camera(far)" +
	"\n" + "[2] to change camera(head)" +
	"\n" + "[L] to look Back" +
	"\n" + "[C] to take a screenshot " +
	"\n" +
	"\n" + "<b> Information </b>" +
	"\n" +
	"\n" + "- This kart's tranmission is FF. Which is front engine and front wheel drive layout. Means you would probably get stuck while front tires didn\'t grounded" +
	"\n" + "- If you stay away from track and feel kinda cool, you are gonna had a bad time, seriously." +
	"\n" + "- Don't trust Ranking indicator on the side of screen and ranking indicator when race ends, they are high."  +
	"\n" + "- If the Story Mode loads error, Fix it by deleting the user data." +
	"\n" + "- If GM warns you Wrong Way but you are on the right track, just go ahead, GM must be drunk.", skin.GetStyle("Desc"));
	GUILayout.EndScrollView();
	if (GUILayout.Button("Return"))
	{
			booleans[2] = true;
			booleans[4] = false;
			isAnimating = true;
			audio.PlayOneShot(sfx[2]);
			
			rex[7] = new LTRect (0, Screen.height + 50, 0, 0);
			rex[5] = new LTRect (0, -50, 0, 0);
	}

}

/// <summary>
/// Queries SystemInfo on every GUI pass and adds the pixelString worked out in Awake.
/// </summary>
public void ShowSystem ()
{
scroller = GUILayout.BeginScrollView(scroller);
GUILayout.Label("Unity version : " + Application.unityVersion + "\n" +
"Operating System : " + SystemInfo.operatingSystem + "\n" + 
"Processor : " + SystemInfo.processorType + "\n" +
"Graphic Card : " + SystemInfo.graphicsDeviceName + "\n" +
"Shader Model : " + pixelString + "\n" +
"Memory Size : " + SystemInfo.systemMemorySize + "MB", skin.GetStyle("Desc"));
GUILayout.EndScrollView();

	if (GUILayout.Button("Return"))
	{
		booleans[2] = true;
		booleans[4] = false;
		isAnimating = true;
		audio.PlayOneShot(sfx[2]);
		
		rex[7] = new LTRect (0, Screen.height + 50, 0, 0);
		rex[5] = new LTRect (0, -50, 0, 0);
	}
}

/// <summary>
/// Yes deletes these keys and quits the application. On the next launch Awake and AdjustCharChewser
/// seed defaults for the keys this class reads.
/// </summary>
public void DeleteUser (int id)
{
	if (GUILayout.Button("Yes"))
	{
		PlayerPrefs.DeleteKey("chinf");
		PlayerPrefs.DeleteKey("fxl");
		PlayerPrefs.DeleteKey("chrbnx");
		PlayerPrefs.DeleteKey("chrtrx");
		PlayerPrefs.DeleteKey("chrbbs");
		PlayerPrefs.DeleteKey("chrskl");
		PlayerPrefs.DeleteKey("chrngx");
		PlayerPrefs.DeleteKey("chfrk");
		PlayerPrefs.DeleteKey("chrchl");
		PlayerPrefs.DeleteKey("chfplk");
		PlayerPrefs.DeleteKey("chrspx");
		PlayerPrefs.DeleteKey("chachv");
		Application.Quit();
	}
	
	// No returns to settings and resets the confirm and settings rects so they animate again.
	if (GUILayout.Button("No"))
	{
		booleans[2] = true;
		booleans[12] = false;
		isAnimating = true;
		rex[8] = new LTRect (Screen.width/2 - 75, Screen.height/2 - 75, 0 , 0);
		rex[5] = new LTRect (0, -50, 0, 0);
		audio.PlayOneShot(sfx[2]);
	}
}

/// <summary>
/// The arrows wrap over musics.Length, so with 4 clips "&lt;&lt;" from 0 gives 3. The title button
/// restarts the selected clip from time 0.
/// </summary>
public void MusicPlayer (int i)
{
	GUILayout.BeginHorizontal();
	if (GUILayout.Button("<<")) if (curMusic == 0) curMusic = musics.Length - 1; else curMusic --;
	if (GUILayout.Button(musicName[curMusic])) 
		{
			musicPlayer.audio.Stop();
			musicPlayer.audio.time = 0;
			musicPlayer.audio.clip = musics[curMusic];
			musicPlayer.audio.Play();
		}
	if (GUILayout.Button(">>")) if (curMusic == musics.Length - 1) curMusic = 0; else curMusic ++;
	GUILayout.EndHorizontal();
	if (GUILayout.Button("Stop")) musicPlayer.audio.Stop();
	// If nothing is playing on Return, clip 0 is restarted. InitRect then resets every rect, the
	// target layouts included.
	if (GUILayout.Button("Return"))
	{
		if (!musicPlayer.audio.isPlaying)
		{
			musicPlayer.audio.clip = musics[0];
			musicPlayer.audio.Play();
		}
		booleans[13] = false;
		booleans[2] = true;
		audio.PlayOneShot(sfx[2]);
		InitRect();
		isAnimating = true;
	}
}

/// <summary>
/// The arrows wrap over 0..usableSpecials; with 6, "&lt;" from 0 gives 6. StringTable names indexes
/// 0..16 and returns null outside them.
/// </summary>
public void SpecialChewser (int id)
{
	GUILayout.Box(specialTextures[curSpec]);
	GUILayout.Label(StringTable(curSpec));
	GUILayout.BeginHorizontal();
	if (GUILayout.Button("<"))
	{
		curSpec --;
		audio.PlayOneShot(sfx[0]);
		if (curSpec < 0) curSpec = usableSpecials;
	}
	if (GUILayout.Button(">"))
	{
		curSpec ++;
		audio.PlayOneShot(sfx[0]);
		if (curSpec > usableSpecials) curSpec = 0; 
	}
	GUILayout.EndHorizontal();
	
	scroller = GUILayout.BeginScrollView(scroller);
	GUILayout.Label(specialDescription[curSpec]);
	GUILayout.EndScrollView();
}

/// <summary>
/// Yes quits. No destroys the "Sader" overlay left by the Exit fade, which DoFade keeps fully
/// opaque when fadeAll is false, and puts the kart back at spawnPosition with driving restored.
/// </summary>
public void ExitGame(int i)
{
	if (GUILayout.Button("Yes")) Application.Quit();
	
	if (GUILayout.Button("No"))
	{
		Destroy(GameObject.Find("Sader"));
		booleans[3] = false;
		booleans[0] = false;
		Screen.lockCursor = true;
		Screen.showCursor = false;
		kart.enabled = true;
		kart.rigidbody.position = spawnPosition.position;
		kart.ParkBrake(false);
		audio.PlayOneShot(sfx[2]);
		cam.clipNear = true;
		rex[6] = new LTRect (Screen.width + 50, 0, 0, 0);
	}
}

/// <summary>
/// Pushes curChar and curTrack to every station, this one included, so the next station opens on
/// the same selection. It then closes the start window and restores driving at spawnPosition.
/// </summary>
public void ReturnForMainState()
{
	foreach (MenuMan share in sharedMenuMens)
	share.ShareCurrentInformation(curChar, curTrack);
	
	booleans[1] = false;
	booleans[0] = false;
	rex[4] = new LTRect (-50, 0, 0, 0);
	audio.PlayOneShot(sfx[2]);
	Screen.lockCursor = true;
	Screen.showCursor = false;
	kart.enabled = true;
	kart.rigidbody.position = spawnPosition.position;
	kart.ParkBrake(false);
	cam.clipNear = true;
}

/// <summary>
/// Powerup display names by index; any other index returns null.
/// </summary>
public static string StringTable(int id)
{
	switch (id)
	{
		case 0 : return "Dash";
		case 1 : return "Big Nitro";
		case 2 : return "Receive";
		case 3 : return "Dropbox";
		case 4 : return "Windy 301";
		case 5 : return "Triple Missile";
		case 6 : return "Cube Tires";
		case 7 : return "Big Sticky Cake";
		case 8 : return "Fogging";
		case 9 : return "Blizzard";
		case 10 : return "Mouse Trap";
		case 11 : return "Needles";
		case 12 : return "Flashbang";
		case 13 : return "Power Inverse";
		case 14 : return "Cannon";
		case 15 : return "Epic Dash";
		case 16 : return "Lag";
	}
	return null;
}

/// <summary>
/// The ranges are tested in order, so the first match wins: 4 gives "Firewalker Town", 19 gives
/// "Cell Jungle" and 24 gives "Penthouse Apartment". Negative ids return null.
/// </summary>
public static string StageStringTable(int id)
{
	if (id >= 0 && id < 5) return "Firewalker Town";
	else if (id >= 4 && id < 10) return "Frosted Wolf";
	else if (id >= 10 && id < 15) return "Haunted Place";
	else if (id >= 15 && id < 20) return "Cell Jungle";
	else if (id >= 19 && id < 25) return "Penthouse Apartment";
	else if (id >= 24 && id < 30) return "Interstellar.net";
	else if (id >= 30) return "Win32 TR Gen";
	return null;
}

/// <summary>
/// Order each frame: the settings key check, then the selectors, then the fader, then the window
/// tweens.
/// </summary>
public void LateUpdate ()
{
	// Opens settings on Return, E or Space, but only while the hint shows and no window has
	// control.
	if (showHint && !booleans[0] && menuType == MenuTypes.Settings)
	if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown("e") || Input.GetKeyDown(KeyCode.Space)) 
	{
		booleans[0] = true;
		booleans[2] = true;
		isAnimating = true;
		audio.PlayOneShot(sfx[1]);
		Screen.lockCursor = false;
		Screen.showCursor = true;
		Camera.main.fieldOfView = 60;
		
		kart.enabled = false;
		kart.ParkBrake(true);

	}
	
	// A new coroutine is started every frame while the flag is set. Each one runs synchronously up
	// to its first yield, and only the Escape path yields, so in practice it behaves as a
	// per-frame call.
	if (booleans[5]) StartCoroutine(CharacterChewser("Arcade"));
	if (booleans[6]) StartCoroutine(CharacterChewser("Career"));
	if (booleans[7]) StartCoroutine(CharacterChewser("Time"));
	
	if (booleans[8]) TrackChewser("Arcade");
	if (booleans[9]) TrackChewser("Time");
	
	// Alpha drops by deltaTime / 1.5, so a fully opaque fader clears in about 1.5 s and is then
	// destroyed.
	if (theFader)
	{
		if (theFader.guiTexture.color.a > 0)
		{
			var f = theFader.guiTexture.color.a - Time.deltaTime / 1.5f;
			var color = theFader.guiTexture.color;
			color.a = f;
			theFader.guiTexture.color = color;
		}
		else Destroy(theFader);
	}
	
	// For each open window, a tween starts when its live rect is not tweening; on a later frame,
	// when the tween is seen as active, isAnimating is cleared. The move target sits 10% of the
	// size up and left: on 1280x720 the settings window moves to (460, 179).
	if (isAnimating)
	{
		if (menuType == MenuTypes.Start) {
			if (booleans[1] && !LeanTween.isTweening(rex[4]))
			{
				LeanTween.scale(rex[4], new Vector2(rex[0].rect.width, rex[0].rect.height), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
				LeanTween.move(rex[4], new Vector2( rex[0].rect.x - rex[0].rect.width * 0.1f, rex[0].rect.y - rex[0].rect.height * 0.1f), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
			}
			else if (LeanTween.isTweening(rex[4]))
				isAnimating = false;
		}
		
		if (menuType == MenuTypes.Settings)
		{
			if (booleans[2] && !LeanTween.isTweening(rex[5]))
			{
				LeanTween.scale(rex[5], new Vector2(rex[1].rect.width, rex[1].rect.height), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
				LeanTween.move(rex[5], new Vector2( rex[1].rect.x - rex[1].rect.width * 0.1f, rex[1].rect.y - rex[1].rect.height * 0.1f), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
			}
			else if (LeanTween.isTweening(rex[5]))
				isAnimating = false;
				
			if (booleans[4] && !LeanTween.isTweening(rex[7]))
			{
				LeanTween.scale(rex[7], new Vector2(rex[3].rect.width, rex[3].rect.height), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
				LeanTween.move(rex[7], new Vector2( rex[3].rect.x - rex[3].rect.width * 0.1f, rex[3].rect.y - rex[3].rect.height * 0.1f), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
			}
			else if (LeanTween.isTweening(rex[7]))
				isAnimating = false;
				
			if (booleans[12] && !LeanTween.isTweening(rex[8]))
			{
				LeanTween.scale(rex[8], new Vector2(rex[2].rect.width, rex[2].rect.height), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
				LeanTween.move(rex[8], new Vector2( rex[2].rect.x - rex[2].rect.width * 0.1f, rex[2].rect.y - rex[2].rect.height * 0.1f), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
			}
			else if (LeanTween.isTweening(rex[8]))
				isAnimating = false;
				
			if (booleans[13] && !LeanTween.isTweening(rex[9]))
			{
				LeanTween.scale(rex[9], new Vector2(rex[10].rect.width, rex[10].rect.height), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
				LeanTween.move(rex[9], new Vector2( rex[10].rect.x - rex[10].rect.width * 0.1f, rex[10].rect.y - rex[10].rect.height * 0.1f), 0.75f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
			}
			else if (LeanTween.isTweening(rex[9]))
				isAnimating = false;
		}
		
		// The exit confirm applies to every station kind and uses a faster 0.2 s tween with the
		// rex[2] size.
		if (booleans[3] && !LeanTween.isTweening(rex[6]))
		{
			LeanTween.scale(rex[6], new Vector2(rex[2].rect.width, rex[2].rect.height), 0.2f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
			LeanTween.move(rex[6], new Vector2( rex[2].rect.x - rex[2].rect.width * 0.1f, rex[2].rect.y - rex[2].rect.height * 0.1f), 0.2f, new Hashtable { { "ease", LeanTweenType.easeOutQuad } });
		}
	}
}

/// <summary>
/// Always closes settings, resets its rect and restores driving; only the save path writes "fxl".
/// Unlike ExitGame, the kart is not moved to spawn.
/// </summary>
public void SaveSettings(bool save)
{
	booleans[2] = false;
	booleans[0] = false;
	rex[5] = new LTRect (0, -50, 0, 0);
	audio.PlayOneShot(sfx[2]);
	Screen.lockCursor = true;
	Screen.showCursor = false;
	kart.enabled = true;
	kart.ParkBrake(false);
	
	if (save) 
	{
	floats[0] = AudioListener.volume;
	floats[1] = QualitySettings.GetQualityLevel();
	floats[2] = musicPlayer.volume;
	floats[3] = enableShadow;
	floats[4] = megapixels;
	floats[5] = driftiness;
	floats[7] = useGI;
	PlayerPrefsX.SetFloatArray("fxl", floats);
	}
}

//Settings End Hooray!

public IEnumerator CharacterChewser (string from)
{
	// The locked state is re-read every frame from unlockedCars, and the model and TV texture
	// follow it.
	bool charIsLocked = false;
	if (unlockedCars[curChar]) charIsLocked = false; else charIsLocked = true;

	if (charIsLocked)
	{
		characters[curChar].SetActive(false);
		tv.renderer.material.mainTexture = lockedTexture;
	}
	else
	{
		characters[curChar].SetActive(true);
		tv.renderer.material.SetTexture("_MainTex", characterTexture[curChar]);
	}
	
	// With &&, the camera is reset only when both distance and height differ, and never during the
	// close view.
	if (cam.distance != 18 && cam.height != 1 && !booleans[10])
	{
		cam.distance = 18;
		cam.height = 1;
	}
	//Enter in Car visit point.
	if (Input.GetKeyDown(KeyCode.Alpha3) && !charIsLocked || Input.GetKeyDown(KeyCode.JoystickButton11) && !charIsLocked)
	{
		// Close view, key 3 or joystick 11, unlocked only: swaps the follow camera for the orbit
		// camera with a 0.01 near plane, hides the TV and stands the model still.
		theFader = dt.DrawCapturedFader();
		Camera.main.nearClipPlane = 0.01f;
		cam.enabled = false;
		tv.SetActive(false);
		booleans[10] = true;
		camRotator.enabled = true;
		standingCharacters[curChar].SetActive(false);
		characters[curChar].GetComponentInChildren<ObjectRotator>().vectors = Vector3.zero;
		
		audio.PlayOneShot(sfx[4]);
	}
	//Exit From Car Visit point;
	if (booleans[10] && Input.GetKeyDown(KeyCode.Alpha2) && !charIsLocked || Input.GetKeyDown(KeyCode.JoystickButton10) && booleans[10] && !charIsLocked)
	{
		// Leaves close view and restores the near plane, follow camera, TV and a 30-per-axis spin
		// on the model.
		theFader = dt.DrawCapturedFader();
		Camera.main.nearClipPlane = 0.3f;
		cam.enabled = true;
		tv.SetActive(true);
		booleans[10] = false;
		camRotator.enabled = false;
		standingCharacters[curChar].SetActive(true);
		characters[curChar].GetComponentInChildren<ObjectRotator>().vectors = new Vector3( 0, 30, 0);
		
		audio.PlayOneShot(sfx[5]);
	}
	//Escape
	if (Input.GetKeyDown(KeyCode.Escape) && !booleans[10] || Input.GetKeyDown(KeyCode.JoystickButton12) && !booleans[10])
	{
		// Escape outside the close view clears all three selector flags and reopens the start
		// window. It waits one frame, then ReturnForMainState restores driving.
		booleans[1] = true;
		booleans[5] = false;
		booleans[6] = false;
		booleans[7] = false;
		isAnimating = true;
		cam.clipNear = true;
		
		rex[4] = new LTRect (-50, 0, 0, 0);
		cam.target = positioner[0];
		
		Screen.showCursor = false;
		Screen.lockCursor = true;
		
		Camera.main.nearClipPlane = 0.3f;
		cam.distance = 15;
		cam.height = 5;
		theFader = dt.DrawCapturedFader();
		yield return null;
		
		ReturnForMainState();
	}
	
	// Right input decrements curChar and left increments it. lastStepTime stores Time.time -
	// deltaTime, so after a step at 10.00 with deltaTime 0.02 the next step needs Time.time above
	// 10.23.
	if (Input.GetAxisRaw("Horizontal") > 0.9f && !(Time.time - 0.25f <= lastStepTime) && !booleans[10])
	{
		lastStepTime = Time.time - Time.deltaTime;
		curChar --;
		audio.PlayOneShot(sfx[0]);
		if (curChar < 0) 
		{
			// Wrapping from 0 to 19 hides model 0. The new model is shown by the next frame's
			// call, provided that character is unlocked.
			curChar = 19;
			characters[0].SetActive(false);
		}
		else characters[curChar + 1].SetActive(false);
		
	}
	else if (Input.GetAxisRaw("Horizontal") < -0.9f && !(Time.time - 0.25f <= lastStepTime) && !booleans[10])
	{
		lastStepTime = Time.time - Time.deltaTime;
		curChar ++;
		audio.PlayOneShot(sfx[0]);
		if (curChar > 19)
		{
			curChar = 0;
			characters[19].SetActive(false);
		}
		else characters[curChar - 1].SetActive(false);
	}
	
	// Only an unlocked character can be confirmed. The selector flag stays set through the 2 s
	// wait in GoToTrackChewser, so input is still read meanwhile.
	if (!charIsLocked)
	if (Input.GetKeyDown(KeyCode.Return) && !booleans[10] || Input.GetKeyDown(KeyCode.Space) && !booleans[10] || Input.GetKeyDown(KeyCode.JoystickButton3) && !booleans[10] || Input.GetKeyDown(KeyCode.JoystickButton14) && !booleans[10])
	{
		standingCharacters[curChar].GetComponent<Animator>().SetBool("Selected", true);
		Screen.showCursor = true;
		Screen.lockCursor = false;
		confetti.Play();
		
		if (from == "Arcade") { 
			StartCoroutine(GoToTrackChewser(8, 5));
			audio.PlayOneShot(sfx[8]);
		}
		if (from == "Time") { 
			StartCoroutine(GoToTrackChewser(9, 7));
			audio.PlayOneShot(sfx[8]);
		}
		// Career writes the character into chinf slots 0 and 4 and loads the "Awake" scene
		// directly, skipping track selection.
		if (from == "Career") { 
			booleans[6] = false;
			audio.PlayOneShot(sfx[8]);
			charInfo[0] = curChar;
			charInfo[4] = curChar;
			PlayerPrefsX.SetIntArray("chinf", charInfo);
			LevelLoadFade.FadeAndLoadLevel("Awake", Color.white, 3.0f);
		}
	}
}

/// <summary>
/// After 2 s, swaps the selector flag `from` for the track flag `to` and aims the camera at the
/// track display. Arcade (5) also opens the powerup chooser.
/// </summary>
public IEnumerator GoToTrackChewser (int to, int from)
{
	yield return new WaitForSeconds(2f);
	theFader = dt.DrawCapturedFader();
	cam.target = positioner[2];
	booleans[from] = false;
	booleans[to] = true;
	
	if (from == 5) booleans[11] = true;
}

/// <summary>
/// Called directly each frame. Escape returns to the character selector of the same mode with the
/// camera on positioner[1]. Unlike the character selector, right increments the index.
/// </summary>
public void TrackChewser (string from)
{
	if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton12))
	{
		theFader = dt.DrawCapturedFader();
		standingCharacters[curChar].GetComponent<Animator>().SetBool("Selected", false);
		if (from == "Arcade") booleans[5] = true;
		if (from == "Career") booleans[6] = true;
		if (from == "Time") booleans[7] = true;
		audio.PlayOneShot(sfx[2]);
		cam.target = positioner[1];
		booleans[11] = false;
		booleans[8] = false;
		booleans[9] = false;
		Screen.showCursor = false;
		Screen.lockCursor = true;
	}
	
	if (Input.GetAxisRaw("Horizontal") > 0.9f && !(Time.time - 0.25f <= lastStepTime))
	{
		lastStepTime = Time.time - Time.deltaTime;
		curTrack ++;
		audio.PlayOneShot(sfx[0]);
		// Wraps over 0..playableTracks; for example, with 4, stepping past 4 gives 0 and stepping
		// below 0 gives 4.
		if (curTrack > playableTracks) curTrack = 0;
		trackMesh.material.mainTexture = trackTextures[curTrack];
	}
	else if (Input.GetAxisRaw("Horizontal") < -0.9f && !(Time.time - 0.25f <= lastStepTime))
	{
		lastStepTime = Time.time - Time.deltaTime;
		curTrack --;
		audio.PlayOneShot(sfx[0]);
		if (curTrack < 0) curTrack = playableTracks;
		trackMesh.material.mainTexture = trackTextures[curTrack];
	}
	
	if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown(KeyCode.JoystickButton14))
	{
	theFader = dt.DrawCapturedFader();
		if (from == "Arcade") { 
			booleans[8] = false;
			booleans[11] = false;
			
			// Mode values saved in slot 3: 0 Arcade, 2 Drift; Time sets 1.
			if (curMode == 0) arcadeCharInfo[3] = 0;
			if (curMode == 1) arcadeCharInfo[3] = 2;
			
			audio.PlayOneShot(sfx[3]);
			StartCoroutine(LoadTrex(curTrack));
		}
		if (from == "Time") { 
			booleans[9] = false;
			
			arcadeCharInfo[3] = 1;
			
			audio.PlayOneShot(sfx[3]);
			StartCoroutine(LoadTrex(curTrack));
		}
	}
}

/// <summary>
/// Copies the selections into arcadeCharInfo and saves "chrac". The sound plays at a fixed point
/// because the scene is replaced after the 1.5 s wait. Ids 7 and 31 load the same scene; ids
/// outside 0..31 load nothing.
/// </summary>
public IEnumerator LoadTrex(int id)
{
	arcadeCharInfo[0] = curChar;
	arcadeCharInfo[1] = curSpec;
	arcadeCharInfo[2] = curLap;
	arcadeCharInfo[4] = curDifficulity;
	arcadeCharInfo[5] = curPlayer;
	
	// Awake deletes "nhtmd", so for a track without night support the key stays absent.
	if (CheckNightMode(id)) PlayerPrefsX.SetBool("nhtmd", nightMode);
	
	PlayerPrefsX.SetIntArray("chrac", arcadeCharInfo);
	
	AudioSource.PlayClipAtPoint(sfx[7], transform.position, 1);
	
	yield return new WaitForSeconds(1.5f);

	//Main Stage
	if (id == 0) LevelLoadFade.FadeAndLoadLevel(string.Format("sft_td"), Color.white, 3.0f);
	if (id == 1) LevelLoadFade.FadeAndLoadLevel(string.Format("sft_rr"), Color.white, 3.0f);
	if (id == 2) LevelLoadFade.FadeAndLoadLevel(string.Format("sft_cvr"), Color.white, 3.0f);
	if (id == 3) LevelLoadFade.FadeAndLoadLevel(string.Format("sft_ft"), Color.white, 3.0f);
	if (id == 4) LevelLoadFade.FadeAndLoadLevel(string.Format("sft_as"), Color.white, 3.0f);
	if (id == 5) LevelLoadFade.FadeAndLoadLevel(string.Format("sac_gc"), Color.white, 3.0f);
	if (id == 6) LevelLoadFade.FadeAndLoadLevel(string.Format("sac_ri"), Color.white, 3.0f);
	//Main Stage end
	
	//More Stage
	if (id == 7) LevelLoadFade.FadeAndLoadLevel(string.Format("sac_kt"), Color.white, 3.0f);
	if (id == 8) LevelLoadFade.FadeAndLoadLevel(string.Format("sac_ip"), Color.white, 3.0f);
	if (id == 9) LevelLoadFade.FadeAndLoadLevel(string.Format("sac_ff"), Color.white, 3.0f);
	if (id == 10) LevelLoadFade.FadeAndLoadLevel(string.Format("shh_hh"), Color.white, 3.0f);
	if (id == 11) LevelLoadFade.FadeAndLoadLevel(string.Format("shh_gv"), Color.white, 3.0f);
	if (id == 12) LevelLoadFade.FadeAndLoadLevel(string.Format("shh_at"), Color.white, 3.0f);
	if (id == 13) LevelLoadFade.FadeAndLoadLevel(string.Format("shh_cod"), Color.white, 3.0f);
	if (id == 14) LevelLoadFade.FadeAndLoadLevel(string.Format("shh_ut"), Color.white, 3.0f);
	if (id == 15) LevelLoadFade.FadeAndLoadLevel(string.Format("stj_bv"), Color.white, 3.0f);
	if (id == 16) LevelLoadFade.FadeAndLoadLevel(string.Format("stj_nf"), Color.white, 3.0f);
	if (id == 17) LevelLoadFade.FadeAndLoadLevel(string.Format("stj_bg"), Color.white, 3.0f);
	if (id == 18) LevelLoadFade.FadeAndLoadLevel(string.Format("stj_ck"), Color.white, 3.0f);
	if (id == 19) LevelLoadFade.FadeAndLoadLevel(string.Format("stj_trf"), Color.white, 3.0f);
	if (id == 20) LevelLoadFade.FadeAndLoadLevel(string.Format("spn_sk"), Color.white, 3.0f);
	if (id == 21) LevelLoadFade.FadeAndLoadLevel(string.Format("spn_gb"), Color.white, 3.0f);
	if (id == 22) LevelLoadFade.FadeAndLoadLevel(string.Format("spn_el"), Color.white, 3.0f);
	if (id == 23) LevelLoadFade.FadeAndLoadLevel(string.Format("spn_sb"), Color.white, 3.0f);
	if (id == 24) LevelLoadFade.FadeAndLoadLevel(string.Format("spn_pn"), Color.white, 3.0f);
	if (id == 25) LevelLoadFade.FadeAndLoadLevel(string.Format("s64_pci"), Color.white, 3.0f);
	if (id == 26) LevelLoadFade.FadeAndLoadLevel(string.Format("s64_cb"), Color.white, 3.0f);
	if (id == 27) LevelLoadFade.FadeAndLoadLevel(string.Format("s64_fdd"), Color.white, 3.0f);
	if (id == 28) LevelLoadFade.FadeAndLoadLevel(string.Format("s64_bt"), Color.white, 3.0f);
	if (id == 29) LevelLoadFade.FadeAndLoadLevel(string.Format("s64_usb"), Color.white, 3.0f);
	if (id == 30) LevelLoadFade.FadeAndLoadLevel(string.Format("s32_bs"), Color.white, 3.0f);
	if (id == 31) LevelLoadFade.FadeAndLoadLevel(string.Format("sac_kt"), Color.white, 3.0f);
}

/// <summary>
/// Tracks 10-16 and anything from 20 up return false; every other id below 20 returns true. For
/// example, 18 gives true and 14 gives false.
/// </summary>
public static bool CheckNightMode (int trx)
{
		switch (trx)
	{
	case 15 :
	case 11 :
	case 10 :
	case 12 :
	case 13 :
	case 14 :
	case 16 : return false;
	default : return trx < 20;
	}
}

/// <summary>
/// Portal scene per index 0..6, null otherwise; StartNow picks the index from charInfo[3].
/// </summary>
public static string LevelStringTable (int id)
{
	switch (id)
	{
		case 0 : return string.Format("sft_portal");
		case 1 : return string.Format("sac_portal");
		case 2 : return string.Format("shh_portal");
		case 3 : return string.Format("stj_portal");
		case 4 : return string.Format("spn_portal");
		case 5 : return string.Format("s64_portal");
		case 6 : return string.Format("s32_portal");
	}
	return null;
}

public string ReturnPlayerName (int id)
{
	switch (id)
	{
		case 0 : return "Alex";
		case 1 : return "Jack Flynn";
		case 2 : return "The Frig";
		case 3 : return "Clarity";
		case 4 : return "Willy";
		case 5 : return "Capt. Helepolis";
		case 6 : return "Cuber";
		case 7 : return "Crystal";
	}
	return null;
}

/// <summary>
/// Names for 1..8, the range of the difficulty slider; any other value returns null.
/// </summary>
public string ReturnDifficulityNames(int id)
{
	switch (id)
	{
		case 1 : return "N00b";
		case 2 : return "Easy";
		case 3 : return "Not Bad";
		case 4 : return "Keep Calm";
		case 5 : return "Blame it lag";
		case 6 : return "FFFFFUUUU!!!";
		case 7 : return "OVER 9000!!";
		case 8 : return "IMPOSSIBRU!!!";
	}
	return null;
}

/// <summary>
/// Branches on station kind. Start goes straight to the saved portal level when "chinf" exists, and
/// otherwise fades and opens career character selection after 0.5 s. The kart is disabled for every
/// kind.
/// </summary>
public IEnumerator StartNow()
{
	showHint = false;
	
	if (menuType == MenuTypes.Start)
	{
		if (PlayerPrefs.HasKey("chinf")) LevelLoadFade.FadeAndLoadLevel(MenuMan.LevelStringTable(charInfo[3]), Color.white, 0.5f); 
		else
		{
			FadeWhite(Color.white, true);
			yield return new WaitForSeconds(0.5f);
			booleans[6] = true;
			audio.PlayOneShot(sfx[1]);	
			cam.target = positioner[1];
		}
		booleans[1] = false;
		Camera.main.fieldOfView = 60;
		cam.clipNear = false;
		
		kart.enabled = false;
		kart.ParkBrake(true);
	} 
	
	
	// The cursor is locked and then unlocked within the same frame, so it ends up free for the
	// selector.
	if (menuType == MenuTypes.TimeTrial)
	{
		FadeWhite(Color.white, true);
		
		kart.enabled = false;
		kart.ParkBrake(true);
		
		yield return new WaitForSeconds(0.5f);
		Screen.lockCursor = true;
		Screen.showCursor = false;
		booleans[7] = true;
		booleans[1] = false;
		cam.target = positioner[1];
		audio.PlayOneShot(sfx[1]);	
		Screen.lockCursor = false;
		Screen.showCursor = true;
		Camera.main.fieldOfView = 60;
		cam.clipNear = false;
	}
		
	if (menuType == MenuTypes.Arcade)
	{
		FadeWhite(Color.white, true);
			
		kart.enabled = false;
		kart.ParkBrake(true);
			
		yield return new WaitForSeconds(0.5f);
		Screen.lockCursor = true;
		Screen.showCursor = false;
		booleans[5] = true;
		booleans[1] = false;
		isAnimating = true;
		cam.target = positioner[1];
		audio.PlayOneShot(sfx[1]);	
		Screen.lockCursor = false;
		Screen.showCursor = true;
		Camera.main.fieldOfView = 60;
		cam.clipNear = false;
	}
	
	// The black fade runs without fadeAll, so the overlay stays until ExitGame's No destroys it.
	if (menuType == MenuTypes.Exit)
	{
		booleans[0] = true;
		booleans[3] = true;
		isAnimating = true;
		audio.PlayOneShot(sfx[1]);
		FadeWhite(Color.black, false);
		Screen.lockCursor = false;
		Screen.showCursor = true;
		Camera.main.fieldOfView = 60;
		cam.clipNear = false;
		
		kart.enabled = false;
		kart.ParkBrake(true);
	}
	
}

/// <summary>
/// Receiver for ReturnForMainState; it only overwrites the selection and leaves all flags alone.
/// </summary>
public void ShareCurrentInformation (int chd, int ctk)
{
	curChar = chd;
	curTrack = ctk;
}

/// <summary>
/// Builds a 1x1 texture of `col` and a full-screen GUITexture object named "Sader", then starts
/// DoFade. It returns null, so the overlay can be reached only by name.
/// </summary>
public GameObject FadeWhite (Color col, bool fadeAll)
{
    var myTexture = new Texture2D(1, 1);
    myTexture.SetPixel(0, 0, col);
    myTexture.Apply();
  	var fader = new GameObject ("Sader");
    fader.AddComponent<GUITexture>();
    // A GUITexture reads its transform position in viewport space: 0.5, 0.5 centres it, and z 1000
    // draws it above the lower z values.
    fader.transform.position = new Vector3(0.5f, 0.5f, 1000);
    fader.guiTexture.texture = myTexture;

    StartCoroutine(DoFade(fader, 0.6f, fadeAll));
    return null;
}

/// <summary>
/// Fades the alpha in from 0 to 1 over fadeLength; with 0.6 s, time 0.3 gives 0.5. The alpha is
/// then forced to 1. With fadeAll it fades back out, where time 0.15 gives 0.75, then forces 0 and
/// destroys the object; without fadeAll the overlay stays opaque.
/// </summary>
public IEnumerator DoFade (GameObject obj, float fadeLength, bool fadeAll)
{
 	var c = obj.guiTexture.color;
	c.a = 0;
	obj.guiTexture.color = c;
    float time = 0;
 
    while (time < fadeLength)
    {
        time += Time.deltaTime;
 
       	var f = Mathf.InverseLerp(0, fadeLength, time);
       	
        var j = obj.guiTexture.color;
        j.a = f;
        obj.guiTexture.color = j;
        yield return null;
    }
    
    var t = obj.guiTexture.color;
	
	t.a = 1;
	obj.guiTexture.color = t;
    yield return null;
    
    if (fadeAll)
    {
    time = 0;
 
    while (time < fadeLength)
    {
        time += Time.deltaTime;
 
       	var v = Mathf.InverseLerp(fadeLength, 0, time);
       	
        var k = obj.guiTexture.color;
        k.a = v;
        obj.guiTexture.color = k;
        yield return null;
    }
 	
 	var q = obj.guiTexture.color;
	q.a = 0;
	obj.guiTexture.color = q;
    yield return null;
 
    Destroy(obj);
    }
 }
}
