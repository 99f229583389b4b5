/*
 * Slides a styled label up from below the bottom screen edge while fading it in, then swaps its
 * text, fades it out and destroys the object. Nothing shows until ShowTime runs as a coroutine.
 * Update and OnGUI only react to the flags it sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class HintText : MonoBehaviour {

	public String text;
	public float fadeDuration = 2.0f;
	public GUIStyle style;
	public String antiRichText;
	public float duration;

	public AudioClip[] sound;
	
	private bool showNow;
	private bool fading = true;
	private bool fadeMeNow;
	private float alpha;
	
	private LTRect[] lt = new LTRect[2];
	private Rect toRect;
	private Rect curRect;
	
	public virtual void Start () {
		toRect = new Rect(Screen.width / 2 - 400, Screen.height + 50, 1000, 1000);
		curRect = new Rect(Screen.width / 2 - 500, Screen.height + 20, 1000, 1000);
		lt[0] = new LTRect(toRect.x, toRect.y, toRect.width, toRect.height);
		lt[1] = new LTRect(curRect.x, curRect.y, curRect.width, curRect.height);
	}
	
	public virtual void Update () {
		if (showNow) {
			if (!fadeMeNow) {
				if (fading) if (!(alpha >= 1)) alpha += Time.deltaTime; else fading = false;
				// The target sits up and left of lt[0] by 10% of its size. With width and height
				// 1000 that is x - 100 and y - 100, which puts the label 50 pixels above the
				// bottom edge.
				if (!LeanTween.isTweening(lt[1])) LeanTween.move(lt[1], new Vector2(lt[0].rect.x - (lt[0].rect.width * 0.1f),lt[0].rect.y - (lt[0].rect.height * 0.1f)),fadeDuration, new Hashtable() { {"ease", new Func<float, float, float, float>(LeanTween.easeOutBack) } });
			} else if (!(alpha <= 0)) alpha -= Time.deltaTime; else Destroy(gameObject, 2);
		}

	}

	public virtual void OnGUI() {
		GUI.color = new Color(1,1,1,alpha);
		GUI.Label(lt[1].rect, text, style);
	}

	public virtual IEnumerator ShowTime() {
		showNow = true;
		// sound needs at least two entries: the first plays on showing and the second on hiding.
		if (sound[0]) AudioSource.PlayClipAtPoint(sound[0], transform.position);
		yield return new WaitForSeconds(duration);
		if (sound[1]) AudioSource.PlayClipAtPoint(sound[1], transform.position);
		text = antiRichText;
		fadeMeNow = true;
	}
}
