/*
 * Runs a talking NPC. Entering its trigger as the Player shows a hint. Pressing E, Space or Return
 * starts TypeText, which types the talking text into a window one character at a time. When typing
 * ends, a "Go Ahead!" button fades to the destination level. The flags showHint, showTalker and
 * isTalking link the trigger, input, coroutine and GUI callbacks. Start loads the unlock arrays
 * from PlayerPrefsX, hides the NPC if its playerId car is unlocked, and unlocks track 30 in the
 * "s32_portal" level.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InteractiveNPC : MonoBehaviour
{
	public string destination;
	public string myName;
	public string talking;
	public float textRate = 0.2f;
	public int playerId;
	public GUISkin skin;
	private bool showHint;
	private string word;
	private string textTyped;
	private bool showTalker;
	private Vector2 scroller;
	private bool isTalking;
	/// <summary>
	/// Start replaces both arrays with the stored ones, so these lengths are only initial values.
	/// </summary>
	private bool[] unlockedCars = new bool[20];
	private bool[] unlockedTracks = new bool[40];
	private Animator anim;

	public virtual void Start()
	{
		this.unlockedCars = PlayerPrefsX.GetBoolArray("chrbnx");
		this.unlockedTracks = PlayerPrefsX.GetBoolArray("chrtrx");
		this.anim = (Animator)this.GetComponent(typeof(Animator));
		this.word = this.talking;
		if (this.unlockedCars[this.playerId])
		{
			this.gameObject.SetActive(false);
		}
		if (!this.unlockedTracks[30] && Application.loadedLevelName == "s32_portal")
		{
			this.unlockedTracks[30] = true;
			PlayerPrefsX.SetBoolArray("chrtrx", this.unlockedTracks);
		}
	}

	public virtual void LateUpdate()
	{
		// Requiring showTalker to be false keeps a second key press from starting another TypeText
		// coroutine.
		if (this.showHint && !this.showTalker)
		{
			if (Input.GetKeyDown("e") || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
			{
				this.isTalking = true;
				this.StartCoroutine_Auto(this.TypeText());
				this.showTalker = true;
			}
		}
	}

	public virtual void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			this.showHint = true;
		}
	}

	public virtual void OnTriggerExit(Collider col)
	{
		if (col.gameObject.tag == "Player")
		{
			this.showHint = false;
		}
	}

	public virtual void OnGUI()
	{
		GUI.skin = this.skin;
		if (this.showTalker)
		{
			// Centered horizontally, a 500 by 150 window sits along the bottom of the screen.
			GUILayout.Window(0, new Rect((float)(Screen.width / 2 - 250), (float)(Screen.height - 150), 500f, 150f), new GUI.WindowFunction(this.ChatMe), this.myName, new GUILayoutOption[0]);
		}
		if (this.showHint)
		{
			ShadowAndOutline.DrawOutline(new Rect((float)(Screen.width / 2 - 150), (float)(Screen.height - 50), 1500f, 1500f), "[E], [Space], [Enter] to talk with " + this.myName, this.skin.GetStyle("OutlinedDesc"), Color.white, Color.black, 2f);
		}
	}

	public virtual void ChatMe(int id)
	{
		this.scroller = GUILayout.BeginScrollView(this.scroller, new GUILayoutOption[0]);
		GUILayout.Label(this.textTyped, new GUILayoutOption[0]);
		GUILayout.EndScrollView();
		// The button appears only after TypeText clears isTalking, so the level cannot load
		// mid-sentence.
		if (!this.isTalking)
		{
			if (GUILayout.Button("Go Ahead!", new GUILayoutOption[0]))
			{
				this.showTalker = false;
				LevelLoadFade.FadeAndLoadLevel(this.destination, Color.white, 1f);
			}
		}
	}

	public virtual IEnumerator TypeText()
	{
		int num = 0;
		char[] chars = this.word.ToCharArray();
		int length = chars.Length;
		while (num < length)
		{
			// textTyped starts out null, and concatenation treats null as empty, so the first pass
			// stores just the first character.
			this.textTyped = this.textTyped + chars[num];
			yield return new WaitForSeconds(this.textRate);
			num++;
		}
		// The 0.5 second pause comes after the last character, so 10 characters at textRate 0.2
		// take about 2.5 seconds before the animator and button change.
		yield return new WaitForSeconds(0.5f);
		this.anim.SetBool("Talking", false);
		this.isTalking = false;
	}

	public virtual void Main()
	{
	}
}
