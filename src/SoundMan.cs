/*
 * Plays a random clip whenever the source is idle and enough time has passed since the last start:
 * interval[0] seconds, or in random mode a span between interval[0] and interval[1] drawn again
 * each frame. lastPlayTime holds the last start time, and its starting value of -1 lets the first clip
 * play at once.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class SoundMan : MonoBehaviour 
{
	public  AudioClip[] sounds;
	public float[] interval;
	public bool random;
	
	private float lastPlayTime = -1.0f;

	public void LateUpdate () 
	{
		if(random)
		{
		if(Time.time - Random.Range(interval[0],interval[1])  > lastPlayTime && !audio.isPlaying)
		{
		lastPlayTime = (Time.time - Time.deltaTime);
		audio.clip = sounds[Random.Range(0, sounds.Length)];
		audio.Play();
		}

		} else {
		
		if(Time.time - interval[0]  > lastPlayTime && !audio.isPlaying)
		{
		lastPlayTime = (Time.time - Time.deltaTime);
		audio.clip = sounds[Random.Range(0, sounds.Length)];
		audio.Play();
		}
		
		}
	}
}
