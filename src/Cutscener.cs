/*
 * Shows a series of full-screen picture frames that the player flips with the arrow keys, playing
 * a random page sound on each turn. Start creates the GUITexture, and LateUpdate redraws it every
 * frame from the frame index. Reaching the last frame makes OnGUI offer a Return button, which
 * hands off to LevelLoadFade and fades the picture out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Cutscener : MonoBehaviour {

	public Texture[] frames;
	public AudioClip[] sfx;
	public String destination;

	public GUISkin skin;
	
	private bool showGUI;
	private bool fadeOut;
	private int frame;
	private float lastPageTurn = -1;

	private GUITexture txtr;

	public virtual void Start () {
		var textureObject = new GameObject("TXT");
		textureObject.AddComponent(typeof(GUITexture));
		// Finds the new object again by the name given just above.
		txtr = GameObject.Find("TXT").guiTexture;
		DisplayFade();
		Screen.showCursor = true;
		Screen.lockCursor = false;
		txtr.texture = frames[0];
	}

	public virtual void DisplayFade() {
		var texture = new Texture2D(1,1);
		texture.SetPixel(0, 0, Color.white);
		texture.Apply();
		txtr.transform.position = new Vector3(0.5f, 0.5f, 1000);
		txtr.guiTexture.texture = frames[frame];
	}

	public virtual void LateUpdate () {
		// Page turns are limited to one per 0.25 seconds: a turn at Time.time 10.0 with deltaTime
		// 0.02 stores 9.98, so the next turn is accepted only once Time.time passes 10.23.
		if (Input.GetKeyDown(KeyCode.LeftArrow) && !(Time.time-0.25f <= lastPageTurn) && frame > 0) {
			lastPageTurn = Time.time-Time.deltaTime;
			frame--;
			// The int overload of Range excludes its upper bound, so any clip in sfx can play.
			audio.PlayOneShot(sfx[UnityEngine.Random.Range(0,sfx.Length)]);
		} else if (Input.GetKeyDown(KeyCode.RightArrow) && !(Time.time-0.25f <= lastPageTurn) && frame < frames.Length-1) {
			lastPageTurn = Time.time-Time.deltaTime;
			frame++;
			audio.PlayOneShot(sfx[UnityEngine.Random.Range(0,sfx.Length)]);
		}

		if (frame == frames.Length-1) showGUI = true; else showGUI = false;

		txtr.texture = frames[frame];

		if (fadeOut) {
			Color color = txtr.color;
			// Alpha falls by one per second once Return has been pressed.
			color.a = txtr.color.a - Time.deltaTime;
			txtr.color = color;
		}
	}
	
	public virtual void OnGUI() {
		GUI.skin = skin;
		GUI.depth = 3;

		if (showGUI && !fadeOut) {

			GUILayout.BeginArea(new Rect((Screen.width / 2)-250, Screen.height-50, 500, 150));
			if (GUILayout.Button("Return")) {
				LevelLoadFade.FadeAndLoadLevel(destination,Color.black,3);
				showGUI = false;
				fadeOut = true;
			}

			GUILayout.EndArea();
		} else if (!showGUI && !fadeOut) ShadowAndOutline.DrawOutline(new Rect((Screen.width / 2)-200, Screen.height-50, 1500,1500), "[Left Arrow] or [Right Arrow] to turn the pages", skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2);
	}
}
