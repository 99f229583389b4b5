/*
 * Spawns a random prefab from objToClone at this object's position and rotation. When manual is
 * off, LateUpdate spawns on a timer: a fixed interval of rate[0], or, with randomTime, an interval
 * drawn between rate[0] and rate[1]. lastSpawnTime is the timer state they share. With yolo set,
 * the spawner destroys itself after its first spawn. ManualInstantiate is a coroutine that spawns
 * one prefab at a given position after a delay.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Instantiator : MonoBehaviour
{
	public GameObject[] objToClone;
	public bool randomTime;
	public bool manual = true;
	public bool yolo = true;
	public float[] rate = new float[] { 0f, 10f };
	/// <summary>
	/// Starting at -1 lets a zero-interval timer fire on the first frame, since Time.time minus 0
	/// is greater than -1.
	/// </summary>
	private float lastSpawnTime = -1f;

	public virtual void LateUpdate()
	{
		if (this.randomTime && !this.manual)
		{
			// A new random interval is drawn every frame, so each frame is a fresh chance to
			// spawn. With rate {0, 10}, a spawn happens on the first frame whose draw is smaller
			// than the time since the last spawn.
			if (!(Time.time - UnityEngine.Random.Range(this.rate[0], this.rate[1]) <= this.lastSpawnTime))
			{
				// Subtracting deltaTime records the spawn at the previous frame's time.
				this.lastSpawnTime = Time.time - Time.deltaTime;
				
				UnityEngine.Object.Instantiate(this.objToClone[UnityEngine.Random.Range(0, this.objToClone.Length)], base.transform.position, base.transform.rotation);
				if (this.yolo)
				{
					UnityEngine.Object.Destroy(this.gameObject);
				}
			}
		}
		else if (!this.randomTime && !this.manual && !(Time.time - this.rate[0] <= this.lastSpawnTime))
		{
			this.lastSpawnTime = Time.time - Time.deltaTime;
			UnityEngine.Object.Instantiate(this.objToClone[UnityEngine.Random.Range(0, this.objToClone.Length)], base.transform.position, base.transform.rotation);
			if (this.yolo)
			{
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
	}

	public virtual IEnumerator ManualInstantiate(float duration, Vector3 pos)
	{
		yield return new WaitForSeconds(duration);
		GameObject clone = (GameObject)UnityEngine.Object.Instantiate(this.objToClone[UnityEngine.Random.Range(0, this.objToClone.Length)], pos, this.transform.rotation);
		// Only this one prefab has Unity's "(Clone)" suffix removed from its name.
		if (clone.name == "Nitro(Clone)")
		{
			clone.name = "Nitro";
		}
	}

	public Instantiator()
	{
	}

	public virtual void Main()
	{
	}
}
