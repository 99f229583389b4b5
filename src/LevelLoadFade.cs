/*
 * Covers the screen with a fade overlay, loads a level behind it, then reveals the new scene. Each
 * static FadeAndLoadLevel builds a "Fade" object that carries this component and a GUITexture. The
 * Texture2D overload runs the DoFade coroutine. The Color overload shows a random loading picture
 * and lets Update drive the fade, with OnLevelWasLoaded starting the reveal. The object survives
 * the load and destroys itself afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelLoadFade : MonoBehaviour {
	
	public Texture2D[] loadingTextures = new Texture2D[8];
	private bool fading;
	private bool levelLoadStarted;
	private bool fadeOut;
	private string lvl;
	private dt pm;
	private Kart player;
	private AIKart[] opponents;

	/// <summary>
	/// Awake runs during AddComponent, so these pictures are in place before the Color overload
	/// picks one.
	/// </summary>
	public virtual void Awake() {
		loadingTextures[0] = Resources.Load("LD1") as Texture2D;
		loadingTextures[1] = Resources.Load("LD2") as Texture2D;
		loadingTextures[2] = Resources.Load("LD3") as Texture2D;
		loadingTextures[3] = Resources.Load("LD4") as Texture2D;
		loadingTextures[4] = Resources.Load("LD5") as Texture2D;
		loadingTextures[5] = Resources.Load("LD6") as Texture2D;
		loadingTextures[6] = Resources.Load("LD7") as Texture2D;
		loadingTextures[7] = Resources.Load("LD8") as Texture2D;
	}

	public static void FadeAndLoadLevel(string level, Texture2D fadeTexture, float fadeLength) {
		// A null texture falls back to a white colour fade.
		if (fadeTexture == null) {
			FadeAndLoadLevel(level, Color.white, fadeLength);
			return;
		}
		GameObject fadeObj = new GameObject("Fade");
		fadeObj.AddComponent(typeof(LevelLoadFade));
		fadeObj.AddComponent(typeof(GUITexture));
		fadeObj.transform.position = new Vector3(0.5f,0.5f,1000);
		fadeObj.guiTexture.texture = fadeTexture;
		LevelLoadFade fader = fadeObj.GetComponent<LevelLoadFade>();
		fader.StartCoroutine(fader.DoFade(level,fadeLength,false));
	}

	public static void FadeAndLoadLevel(string level, Color color, float fadeLength) {
		Texture2D texture = new Texture2D(1,1);
		texture.SetPixel(0,0,color);
		texture.Apply();
		GameObject fadeObj = new GameObject("Fade");
		fadeObj.AddComponent(typeof(LevelLoadFade));
		fadeObj.AddComponent(typeof(GUITexture));
		fadeObj.transform.position = new Vector3(0.5f,0.5f,1000);
		fadeObj.guiTexture.texture = fadeObj.GetComponent<LevelLoadFade>().loadingTextures[UnityEngine.Random.Range(0,8)];
		Color fadeColor = fadeObj.guiTexture.color;
		fadeColor.a = 0;
		fadeObj.guiTexture.color = fadeColor;
		DontDestroyOnLoad(texture);
		fadeObj.GetComponent<LevelLoadFade>().NewFade(level,fadeLength,true);
	}

	public virtual void NewFade (string level, float dur, bool dst) {
		DontDestroyOnLoad(gameObject);
		fading = true;
		lvl = level;
		Screen.lockCursor = true;
		Screen.showCursor = false;
		// The dt, Kart and AIKart components found here are disabled so they stop acting while the
		// screen fades.
		pm = (dt)FindObjectOfType(typeof(dt));
		player = (Kart)FindObjectOfType(typeof(Kart));
		opponents = (AIKart[])FindObjectsOfType(typeof(AIKart));
		if (pm) pm.enabled = false;
		if (player) player.enabled = false;
		foreach (AIKart o in opponents) o.enabled = false;
	}
	
	public virtual void Update () {
		// Alpha rises by half a unit per second, so the overlay covers the screen about two
		// seconds after NewFade. The listener volume falls at the same rate.
		if (fading) if (!(guiTexture.color.a >= 1)) {
			Color color = guiTexture.color;
			color.a = guiTexture.color.a + Time.deltaTime / 2;
			guiTexture.color = color;
			AudioListener.volume -= Time.deltaTime / 2;
		}
		// The load fires once alpha has gone past 1. levelLoadStarted limits it to a single call,
		// and any dt and Kart found are disabled again.
		if (!(guiTexture.color.a <= 1) && !levelLoadStarted && fading) {
			Application.LoadLevel(lvl);	
			levelLoadStarted = true;
			fading = false;
			if (FindObjectOfType(typeof(dt))) ((dt)FindObjectOfType(typeof(dt))).enabled = false;
			if (FindObjectOfType(typeof(Kart))) ((Kart)FindObjectOfType(typeof(Kart))).enabled = false;
		}
		// After OnLevelWasLoaded, alpha falls and volume rises by one per second. Once alpha drops
		// below 0.1 the object is destroyed.
		if (fadeOut && levelLoadStarted) {
			Color color = guiTexture.color;
			color.a = guiTexture.color.a - Time.deltaTime;
			guiTexture.color = color;
			AudioListener.volume += Time.deltaTime;
		}
		if (!(guiTexture.color.a >= 0.1f) && levelLoadStarted) Destroy(gameObject);
	}
	
	public virtual void OnLevelWasLoaded(int i) {
		if (levelLoadStarted) {
			fadeOut = true;
			// Volume starts from silence so the fade-out brings it back up.
			AudioListener.volume = 0;
		}
	}

	public virtual IEnumerator DoFade(string level, float fadeLength, bool destroyTexture) {
		DontDestroyOnLoad(gameObject);
		Color color = guiTexture.color;
		color.a = 0;
        guiTexture.color = color;
	   
		float time = 0;
   		while(time < fadeLength) { 
			time += Time.deltaTime;
			color = guiTexture.color;
			// InverseLerp maps time to alpha linearly: with fadeLength 3, time 1.5 gives 0.5.
			color.a = Mathf.InverseLerp(0, fadeLength, time);
		    guiTexture.color = color;
			yield return null; 
		}
       
    	color = guiTexture.color;
		color.a = 1;
		guiTexture.color = color;
		Application.LoadLevel(level);
		// DontDestroyOnLoad at the start of DoFade keeps this object, and so this coroutine,
		// running in the new scene.
		yield return null;
       
        time = 0;
        while(time < fadeLength) {
			time += Time.deltaTime;
			color = guiTexture.color;
			// Reversed bounds invert the ramp, so alpha goes from 1 down to 0 over fadeLength.
			color.a = Mathf.InverseLerp(fadeLength, 0, time);
	        guiTexture.color = color;
			yield return null;
		} 
       
        color = guiTexture.color;
		color.a = 0;
		guiTexture.color = color;
		yield return null;
       
        Destroy(gameObject);
		if(destroyTexture) Destroy(guiTexture.texture);
	}
}
