/*
 * Removes an object after lifeTime seconds, optionally fading its material alpha (and its
 * children's) first, spawning an explosion prefab, destroying the hierarchy root, or only
 * deactivating it. Start schedules Destroyed with Invoke, while Update lowers alpha by deltaTime /
 * fadeableDur, so a fade from alpha 1 takes fadeableDur seconds.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("CORE/Object Killer")]
public class KillYou : MonoBehaviour
{
	public float lifeTime = 3.0f;
	public bool fadeable;
	public float fadeableDur = 2.5f;
	public Transform explosion;
	public bool destroyParent;
	public bool arrayMaterials;
	public bool dontDestroy;
	public bool spawnOnDestroy;
	public bool isText;
	public bool justDisable;
	public bool isGUITexture;

	private Shader trnsp;
	private GUITexture gtx;

	public void Awake()
	{
		trnsp = Shader.Find("Transparent/Diffuse");
		// With justDisable the object deactivates after one second, and Destroyed then does
		// nothing.
		if(justDisable)
		Invoke("DisableMeNow", 1.0f);
	}

	public void Start()
	{
		if(isGUITexture)
		gtx = GetComponent<GUITexture>();
		Invoke("Destroyed", lifeTime);
	}

	public void DisableMeNow()
	{
		gameObject.SetActive(false);
	}

	public void Update()
	{
		if(fadeable)
		{
			if(!isText)
			{
				// With dontDestroy a fully faded object is deactivated instead of waiting for the
				// timer.
				if(dontDestroy && renderer.material.color.a <= 0)
				gameObject.SetActive(false);

				// The transparent shader is needed for the alpha changes to show.
				if(renderer)
				renderer.material.shader = trnsp;

				Color color = renderer.material.color;
				color.a = renderer.material.color.a - Time.deltaTime / fadeableDur;
				renderer.material.color = color;

				// With spawnOnDestroy a finished fade ends the object early instead of waiting for
				// lifeTime.
				if(renderer.material.color.a <= 0 && spawnOnDestroy)
				Destroyed();

				// fade every child along with us
				if(arrayMaterials)
				{
					for(int i = 0; i < transform.childCount; i++)
					{
						// Each direct child needs a Renderer.
						Renderer childRenderer = transform.GetChild(i).renderer;
						Color childColor = childRenderer.material.color;
						childColor.a = childRenderer.material.color.a - Time.deltaTime / fadeableDur;
						childRenderer.material.color = childColor;
					}
				}
			} else {
				Color textColor = renderer.material.color;
				textColor.a = renderer.material.color.a - Time.deltaTime / fadeableDur;
				renderer.material.color = textColor;
			}
		}

		if(isGUITexture)
		{
			Color guiColor = gtx.color;
			// PingPong makes the alpha pulse between 0 and 1 over fadeableDur seconds.
			guiColor.a = Mathf.PingPong(Time.time, fadeableDur) / fadeableDur;
			gtx.color = guiColor;
			Destroy(gameObject, lifeTime);
		}
	}

	public void Destroyed()
	{
		if(!justDisable)
		{
			// The explosion spawns here only without spawnOnDestroy; otherwise the block below
			// spawns it.
			if(explosion != null && !spawnOnDestroy)
			Instantiate(explosion, transform.position, transform.rotation);

			if(destroyParent)
			{
				if(transform.root != null)
				Destroy(transform.root.gameObject);
				else
				Destroy(gameObject);
			} else
			Destroy(gameObject);

			if(spawnOnDestroy && explosion)
			{
				Instantiate(explosion, transform.position, transform.rotation);
				Destroy(gameObject);
			}
		}
	}
}
