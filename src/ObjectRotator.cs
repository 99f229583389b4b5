/*
 * Spins an object by vectors degrees per second in world or local space and can bob it above its
 * start height. The script is enabled only while a camera sees the object.
 */
using UnityEngine;

[System.Serializable]
public class ObjectRotator : MonoBehaviour 
{

	public Vector3  vectors = new Vector3(0,0,0);
	public bool @global = false;
	public bool bounce = false;
	public bool @dynamic = false;
	public bool lookAtCamera = false;
	
	public float bounceTime = 2;
	public float bounceDistance = 2; // Straight up.
	
	
	private float originalVector;
	private Vector3 start, end;
	private Quaternion startRot;

	public void Awake()
	{		
		// end is the start position raised by bounceDistance, and the bob rises from there.
		originalVector = transform.position.y + bounceDistance;
		start = transform.position;            
		end = start;
		end.y = start.y + bounceDistance;
		startRot = transform.rotation;
	}

	public void Update()
	{
		if(bounce)
		{
		// PingPong runs from 0 to bounceDistance and is divided by bounceTime, so the defaults bob
		// from end.y to end.y + 1 and back every 4 seconds.
		float bouncly = Mathf.PingPong(Time.time, bounceDistance) / bounceTime;
		// Dynamic keeps the current x and z so other movement can shift the object; otherwise it
		// stays at its start x and z.
		if(@dynamic)
		transform.position = new Vector3(transform.position.x, end.y + bouncly, transform.position.z);
		else
		transform.position = new Vector3(start.x, end.y + bouncly, start.z);
		}
		
		// lookAtCamera holds the starting rotation instead of spinning.
		if(lookAtCamera)
		transform.rotation = startRot;
		else if(@global)
		transform.Rotate(vectors*Time.deltaTime, Space.World);
		else
		transform.Rotate(vectors*Time.deltaTime);
	}
	
	public void OnBecameVisible() {
	    enabled = true;
	}
		
	public void OnBecameInvisible() {
	    enabled = false;
	}
}
