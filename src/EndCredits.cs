/*
 * Plays the credits animation at half speed and, once it stops, fades to white into the portal
 * scene. Before that, reflective materials are pointed at the given cubemap.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class EndCredits : MonoBehaviour {
	
	public Cubemap reflection;

	private Animation _anim;
	private bool invoked;

	public virtual void Start () {
        if(reflection) {
			var renderers = (Renderer[])FindObjectsOfType(typeof(Renderer));
			foreach(Renderer r in renderers) {
				if(r.material.shader == Shader.Find ("Self-Illumin/Reflective")  || r.material.shader == Shader.Find ("Glass Reflective"))r.material.SetTexture("_Cube", reflection);
				foreach(Material m in r.materials) if(m.shader == Shader.Find ("Reflective/Diffuse") || m.shader == Shader.Find ("Glass Reflective")) m.SetTexture ("_Cube", reflection);
			}
		}
		
		_anim = (Animation)GetComponent(typeof(Animation));
		_anim["nxd_crd"].speed = 0.5f;
		_anim.Play();
		Screen.showCursor = false;
		Screen.lockCursor = true;
	}

	public virtual void LateUpdate () {
		if (!_anim.isPlaying && !invoked) {
			// The flag stops the load from being requested again on later frames while the fade
			// runs.
			invoked = true;
			LevelLoadFade.FadeAndLoadLevel("s64_portal",Color.white,3);
		}
	}
}
