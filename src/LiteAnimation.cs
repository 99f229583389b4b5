/*
 * Lets animation events move, reparent, freeze and sound-trigger the player kart, whose transform
 * is found on enable when it is not assigned. Targets come from transformIndex by index.
 * UpdatePositionAgressively makes Update snap the player to one target every frame until
 * StopUpdatingPosition clears obj.
 */
using UnityEngine;

[System.Serializable]
public class LiteAnimation : MonoBehaviour 
{

	// Define our Interactable objects.
	public Transform[] transformIndex;
	public AudioSource audioEmitter;
	
	private GameObject obj;
	
	private int curIndex;

	public Transform ply;
	
	public void OnEnable()
	{
		if(!ply)
		ply = ((Kart)FindObjectOfType(typeof(Kart))).transform;
		print(ply);
	}

	public void PlaySound(AudioClip sound)
	{
		// Prefers the dedicated emitter and falls back to the attached AudioSource.
		if(audioEmitter){
			audioEmitter.clip = sound;
			audioEmitter.Play();
		} else {
			audio.clip = sound;
			audio.Play();
		}
	}
	
	public void MovePlayer(int index)
	{
		ply.transform.position = transformIndex[index].position;
		ply.transform.rotation = transformIndex[index].rotation;
	}
	
	public void SetChild(int index)
	{
		ply.parent = transformIndex[index];
	}
	
	public void RemoveChild()
	{	
		ply.parent = null;
	}
	
	public void FreezePlayer(int freeze)
	{
		// Any non-zero value makes the player's rigidbody kinematic; 0 hands it back to physics.
		bool kinematic = false;
		
		if(freeze == 0)
		kinematic=false;
		else
		kinematic=true;
		
		ply.rigidbody.isKinematic = kinematic;
	}
	
	public void UpdatePositionAgressively(int index)
	{
		// obj also serves as the on/off switch that Update checks.
		obj = ply.gameObject;
		curIndex = index;
	}
	
	public void StopUpdatingPosition()
	{
		obj=null;
	}
	
	public void Update()
	{
		if(obj){
		obj.transform.position = transformIndex[curIndex].position;
		obj.transform.rotation = transformIndex[curIndex].rotation;
		}
	}
}
