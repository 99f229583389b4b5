/*
 * Runs the in-race pause menu and settings screen, and offers static helpers for full-screen
 * overlays and screen capture. Escape or joystick button 3 toggles pause: pausing sets
 * Time.timeScale to 0, pauses audio, frees the cursor and disables the player, AI karts, cloth,
 * mouse look and minimap, and UnPauseMe reverses all of this. The booleans array holds the menu
 * state: 0 paused, 3 pause window, 1 settings, 2 main-menu confirm, 4 portal-exit confirm, 5
 * restart confirm. OnGUI draws a window for each set flag, and Redirector moves between them.
 * Settings persist as a float array under "fxl".
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class dt : MonoBehaviour
{
	public GUISkin skin;
	public string portalName="p1";
	public Texture[] textures;
	public bool isCareerMode;
	public bool isInPortal;
	
	int[] curInfo = new int[40];
	bool[] booleans = new bool[10];
	/// <summary>
	/// Setting slots: 0 master volume, 1 quality level, 2 music volume, 3 shadow flag, 5
	/// driftiness.
	/// </summary>
	float[] floats = new float[10];
	InteractiveCloth[] clothes;
	Color col;
	/// <summary>
	/// Slot 0 is the centred target rectangle of the pause window; slot 1 is the rectangle actually
	/// drawn, tweened from an off-screen zero-size start toward slot 0.
	/// </summary>
	LTRect[] windowRects = new LTRect[10];
	
	CoreGUI crg;
	Kart player;
	AIKart[] opponents;
	GM gm;
	MouseLook mouseLook;
	Minimap minimap;
	AudioSource musicAudioController;
	Vector2 scroller;
	Light[] lights;
	Projector[] projectors;
	
	int enableShadow=1;
	
	public bool isChampionship;
	
	bool animateMePlz;
	public int driftiness = 2;
	
	public void Awake()
	{
		if(Camera.main.GetComponent(typeof(MouseLook)))
			mouseLook = (MouseLook)Camera.main.GetComponent(typeof(MouseLook));
	}
	
	public void Start()
	{
		// On a 1920x1080 screen this gives x 835, y 440 and a size of 300x225.
		windowRects[0] = new LTRect(Screen.width/2-125, Screen.height/2-100, 300, 225);
		windowRects[1] = new LTRect(-300, Screen.height/2-100, 0, 0);
		
		clothes = (InteractiveCloth[])FindObjectsOfType(typeof(InteractiveCloth));
		minimap = (Minimap)FindObjectOfType(typeof(Minimap));
		opponents = (AIKart[])FindObjectsOfType(typeof(AIKart));
		gm = (GM)FindObjectOfType(typeof(GM));
		crg = (CoreGUI)FindObjectOfType(typeof(CoreGUI));
		musicAudioController = transform.FindChild("Musicer").audio;
		
		// These are gathered before SetShadow runs below, because SetShadow iterates them.
		lights = (Light[])FindObjectsOfType(typeof(Light));
		projectors = (Projector[])FindObjectsOfType(typeof(Projector));
		
		Screen.lockCursor = true;
		Screen.showCursor = false;
		curInfo = gm.charInfo;
		if(PlayerPrefs.HasKey("fxl"))
		{
			floats = PlayerPrefsX.GetFloatArray("fxl");
			// Quality is restored only when gm.performanceMode is off; volume, driftiness and
			// shadow settings are always restored.
			if(!gm.performanceMode)
				QualitySettings.SetQualityLevel((int)floats[1], true);
			
			AudioListener.volume = floats[0];
			musicAudioController.volume = floats[2];
			driftiness = (int)floats[5];
			enableShadow = (int)floats[3];
			SetShadow();
		}
		player = (Kart)FindObjectOfType(typeof(Kart));
	}
	
	public void LateUpdate()
	{
		curInfo = gm.charInfo;
		if((Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton3)))
		{
			// A second press resumes from whichever window is open, because UnPauseMe clears every
			// flag.
			if(booleans[0])
				UnPauseMe();
			else
			{
				DisplayFade();
				booleans[0] = true;
				booleans[1] = false;
				booleans[2] = false;
				booleans[3] = true; // pause ana
				
				AudioListener.pause = true;
				player.enabled= false;
				Screen.lockCursor =   false;
				Screen.showCursor = true;
				Time.timeScale = 0;
				minimap.enabled = false;
				
				animateMePlz = true;
				
				mouseLook.enabled = false;
				EnaMePlz(false);
			}
		}
	}
	
	public void Update()
	{
		// Update keeps running while Time.timeScale is 0, so the zoom advances each frame. While
		// paused the field of view grows by 2 up to 100, which takes 20 frames from 60. After
		// resuming it shrinks by 2 until it is at or below 65, and then the animation stops.
		if((animateMePlz==true) && Camera.main)
		{
			if(booleans[0])
			{
				if(Camera.main.fieldOfView < 100)
					Camera.main.fieldOfView += 2;
			}
			else
			{
				if(Camera.main.fieldOfView > 65)
					Camera.main.fieldOfView -= 2;
				else 
					animateMePlz = false;	
			}
		}
	}
	
	public void DisplayFade()
	{
		// The 1x1 texture is stretched over the screen by a GUITexture centred at (0.5, 0.5). The
		// name "PauseFader" is how UnPauseMe, ExitGame and ExitPortal find and destroy it. The
		// random colour stays in col and is reused at full alpha as the fade colour when leaving.
		Texture2D tex=new Texture2D(1,1);
		col = RandomColorPlz(Color.white);
		col.a = 0.5f;
		
		tex.SetPixel(0, 0, col);
		tex.Apply();
		
		GameObject g = new GameObject("PauseFader");
		g.AddComponent(typeof(GUITexture));
		g.transform.position = new Vector3(0.5f,0.5f, 1000);
		g.guiTexture.texture = tex;
	}
	
	
	/// <summary>
	/// Builds the same white overlay but hands its lifetime to a KillYou component, so the caller
	/// gets no reference to it.
	/// </summary>
	public static void FadeMeUp(float duration)
	{
		Texture2D tex=new Texture2D(1,1);	
		tex.SetPixel(0, 0, Color.white	);
		tex.Apply();
		
		GameObject g = new GameObject("Vader");
		g.AddComponent(typeof(GUITexture));
		g.transform.position = new Vector3(0.5f,0.5f, 1000);
		g.guiTexture.texture = tex;
		g.AddComponent(typeof(KillYou));
		KillYou ky = (KillYou)g.GetComponent(typeof(KillYou));
		ky.lifeTime = duration;
		ky.fadeableDur = 5;
		ky.isGUITexture = true;
	}
	
	/// <summary>
	/// Returns the white overlay, and the caller must destroy it.
	/// </summary>
	public static GameObject DrawFader()
	{
		Texture2D tex=new Texture2D(1,1);	
		tex.SetPixel(0, 0, Color.white);
		tex.Apply();
		
		GameObject g = new GameObject("Cader");
		g.AddComponent(typeof(GUITexture));
		g.transform.position = new Vector3(0.5f,0.5f, 1000);
		g.guiTexture.texture = tex;
		return g;
	}
	
	public static GameObject DrawCapturedFader()
	{
		GameObject g = new GameObject("CapturedFader");
		g.AddComponent(typeof(GUITexture));
		g.transform.position = new Vector3(0.5f,0.5f, 1000);
		g.guiTexture.texture = Capture();
		return g;
	}
	
	public static Texture Capture()
	{
		return Capture(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
	}
	
	public static Texture Capture(Rect captureZone, int destX, int destY)
	{
		Texture2D screenShot = null;
		// The texture is enlarged by destX and destY so pixels written at that offset still fit;
		// for example, a 100x50 zone at offset (10, 0) needs a 110x50 texture.
		screenShot = new Texture2D(Mathf.RoundToInt(captureZone.width) + destX, Mathf.RoundToInt(captureZone.height) + destY, TextureFormat.RGB24, false);
		screenShot.ReadPixels(captureZone, destX, destY, false);
		screenShot.Apply();
		return screenShot;
	}
	
	public static Color RandomColorPlz(Color clr)
	{
		// The three-argument constructor sets alpha to 1.
		clr = new Color(Random.value, Random.value,  Random.value);
		return clr;
	}
	
	public void UnPauseMe()
	{
		for(int b = 0; b < booleans.Length; b++)
			booleans[b] = false;
		
		player.enabled= true;
		minimap.enabled = true;
		EnaMePlz(true);
		Time.timeScale = 1;
		AudioListener.pause = false;
		
		
		Destroy(GameObject.Find("PauseFader"));
		
		
		Screen.lockCursor =  true;
		Screen.showCursor = false;
		
		
		mouseLook.enabled = true;
		minimap.enabled = true;
		
		// Putting the drawn rectangle back off-screen at zero size lets the next pause replay the
		// grow-and-slide tween.
		windowRects[1] = new LTRect(-300, Screen.height/2-100, 0, 0);
	}
	
	public void EnaMePlz(bool enabling)
	{
		// Cloth is looked up again on every call, while AI karts use the list gathered in Start.
		clothes = (InteractiveCloth[])FindObjectsOfType(typeof(InteractiveCloth));
		
		foreach(AIKart ai in opponents)
			ai.enabled = enabling;
		
		foreach(InteractiveCloth ic in clothes)
			ic.enabled = enabling;
	}
	
	public void SaveSettings(bool save)
	{
		// Return passes save false, so the values still take effect for this session but are not
		// written to PlayerPrefs.
		floats[0] = AudioListener.volume;
		floats[1] = QualitySettings.GetQualityLevel();
		floats[2] = musicAudioController.volume;
		floats[3] = enableShadow;
		floats[5] = driftiness;
		
		// SetShadow reads floats[3], so enableShadow must be copied before this call.
		SetShadow();
		if(save)
			PlayerPrefsX.SetFloatArray("fxl", floats);
		
		
		Redirector(1, 3);
	}
	
	public void SetShadow()
	{
		// Below 1, directional lights lose real-time shadows and every projector object is
		// activated; otherwise directional lights get hard shadows and projectors are left
		// unchanged.
		if(floats[3] < 1)
		{
			foreach(Light l in lights)
			{
				if(l.type == LightType.Directional)
					l.shadows = LightShadows.None;
			}
			foreach(Projector p in projectors)
			{
				p.gameObject.SetActive(true);
			}
		}
		else
		{
			foreach(Light l in lights)
			{
				if(l.type == LightType.Directional)
					l.shadows = LightShadows.Hard;
			}
		}
	}
	
	
	public void OnGUI()
	{
		float transparency = 0.9f;
		Color c = GUI.color;
		c.a = transparency;
		GUI.color = c;
		
		GUI.skin = skin;
		if(booleans[0] == true)
		{
			if( !LeanTween.isTweening(windowRects[1]) )
			{
				// The target is windowRects[0]'s size, with the position moved up and left by 10%
				// of that size, for example 30 and 22.5 pixels for 300x225. useEstimatedTime makes
				// the tween run on unscaled time, so it moves while Time.timeScale is 0.
				LeanTween.scale(windowRects[1], new Vector2(windowRects[0].rect.width, windowRects[0].rect.height), 1, new Hashtable(){{"delay",.25f},{"ease",new System.Func<float, float, float, float>(LeanTween.easeInOutExpo)},{"useEstimatedTime",true}});
				LeanTween.move(windowRects[1], new Vector2(windowRects[0].rect.x - windowRects[0].rect.width*.1f, windowRects[0].rect.y - windowRects[0].rect.height*.1f), 1, new Hashtable(){{"delay",.25f},{"ease",new System.Func<float, float, float, float>(LeanTween.easeInOutExpo)},{"useEstimatedTime",true}});
			}
			
			// Every window uses id 1; Redirector clears one flag as it sets the next, so normally
			// only one of them is open.
			if(booleans[3])
				GUILayout.Window(1, windowRects[1].rect, PauseMenu, "Paused");
			if(booleans[2])
				GUILayout.Window(1, new Rect(Screen.width/2 - 75, Screen.height/2-75, 200, 130), ExitGame, "Are you sure ?");
			if(booleans[1])
				GUILayout.Window(1, new Rect(Screen.width/2-125, Screen.height/2-150, 300, 280), SetWin, "Settings");
			
			
			if(booleans[4])
				GUILayout.Window(1, new Rect(Screen.width/2 - 75, Screen.height/2-75, 200, 130), ExitPortal, "Are you sure ?"); // ExitPortal method
			if(booleans[5])
				GUILayout.Window(1, new Rect(Screen.width/2 - 75, Screen.height/2-75, 200, 130), RestartMe, "Are you sure ?"); // RestartMe method
		}
	}
	
	public void Redirector(int from, int to)
	{
		booleans[from] = false;
		booleans[to] = true;
	}
	
	public void PauseMenu(int i)
	{
		// Short-circuit order means the button is only drawn when the mode checks pass.
		if(isCareerMode && !isChampionship && GUILayout.Button("Back to the portal"))
			Redirector(3, 4);
		
		if(GUILayout.Button("Main Menu"))
			Redirector(3,2);
		if(GUILayout.Button("Settings"))
			Redirector(3, 1);
		if(!isInPortal && !isChampionship && GUILayout.Button("Restart"))
			Redirector(3, 5);
		
		if(GUILayout.Button("Return"))
			UnPauseMe();
	}
	
	public void SetWin(int id)
	{
		scroller = GUILayout.BeginScrollView(scroller);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Main Volume");
		GUILayout.Label(AudioListener.volume.ToString("f2"));
		// With a left value of 1 and a right value of 0, the slider runs from full volume at the
		// left to silent at the right; the music slider tops out at 0.8.
		AudioListener.volume = GUILayout.HorizontalSlider(AudioListener.volume, 1f, 0);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Music Volume");
		GUILayout.Label(musicAudioController.volume.ToString("f2"));
		musicAudioController.volume = GUILayout.HorizontalSlider(musicAudioController.volume, 0.8f, 0);
		GUILayout.EndHorizontal();
		
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Enable Shadow");
		if(enableShadow < 0.9f)
			GUILayout.Label("Off");
		else
			GUILayout.Label("On");
		// Truncating to int makes any position short of 1 read as 0 (off), so only the far-left
		// end turns shadows on.
		enableShadow = (int)GUILayout.HorizontalSlider(enableShadow, 1f, 0);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Driftiness");
		
		// Bands are checked in order, so each boundary goes to the lower band: 5 is Real Drift, 10
		// is Drift, 15 is Grip and 16 to 20 is Real Grip.
		if(driftiness <=5 )
			GUILayout.Label ("Real Drift");
		else if(driftiness <= 10 && driftiness >= 5)
			GUILayout.Label("Drift");
		else if(driftiness <= 15 &&  driftiness >= 10)
			GUILayout.Label("Grip");
		else if(driftiness <= 20 && driftiness >= 15)
			GUILayout.Label("Real Grip");
	
		GUILayout.EndHorizontal();
		// The range is 1 to 20, truncated to whole numbers, and the slider is drawn below the
		// label row.
		driftiness = (int)(GUILayout.HorizontalSlider(driftiness, 1f, 20));
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Quality");
		GUILayout.Label(QualitySettings.names[QualitySettings.GetQualityLevel()]);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Increase"))
			QualitySettings.IncreaseLevel(true);
		if(GUILayout.Button("Decrease"))
			QualitySettings.DecreaseLevel(true);
		GUILayout.EndHorizontal();
		
		GUILayout.EndScrollView();
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Save"))
			SaveSettings(true);
		
		if(GUILayout.Button("Return"))
			SaveSettings(false);
		GUILayout.EndHorizontal();
	}
	
	public void ExitGame(int id)
	{
		if(GUILayout.Button("Yes"))
		{
			if(PlayerPrefs.HasKey("chrac"))
				PlayerPrefs.DeleteKey("chrac");
			
			// Time scale and audio are restored here, because this path does not go through
			// UnPauseMe.
			Time.timeScale=1;
			AudioListener.pause = false;
			
			col.a = 1;
			LevelLoadFade.FadeAndLoadLevel("Main", col, 1);
			
			Destroy(GameObject.Find("PauseFader"));
			
			// Clearing the paused flag stops OnGUI from drawing windows during the fade.
			booleans[0] = false;
			booleans[2] = false;
		}
		
		if(GUILayout.Button("No"))
			Redirector(2, 3);
	}
	
	public void RestartMe(int id)
	{
		if(GUILayout.Button("Yes"))
		{
			// UnPauseMe restores time, audio and input first; the minimap and crg are then
			// switched off while the current scene reloads with a 0.6 fade.
			UnPauseMe();
			minimap.enabled = false;
			crg.enabled =false;
			
			col.a = 1;
			LevelLoadFade.FadeAndLoadLevel(Application.loadedLevelName, col ,0.6f);
		}
		if(GUILayout.Button("No"))
			Redirector(5, 3);
	}
	
	public void ExitPortal(int id)
	{
		if(GUILayout.Button("Yes"))
		{
			Time.timeScale=1;
			AudioListener.pause = false;
			
			col.a = 1;
			LevelLoadFade.FadeAndLoadLevel(portalName, col, 1);
			
			Destroy(GameObject.Find("PauseFader"));
			
			booleans[0] = false;
			booleans[2] = false;
		}
		
		if(GUILayout.Button("No"))
			Redirector(4, 3);
	}
}
