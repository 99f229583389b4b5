/*
 * Shared pieces of the example's scenes, as a scene file would hold them: objects under a parent,
 * components, blank placeholder textures (the art is missing), named placeholder clips with a
 * length, one skin, renderers with a material, trigger zones, and the main camera that race tracks
 * and portal hubs share.
 */
using UnityEngine;

public static class Parts
{
	static GUISkin skin;

	public static GameObject Obj(string name, GameObject parent = null, Vector3 position = default)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = (parent ? parent.transform.position : Vector3.zero) + position;
		return go;
	}

	public static T Add<T>(this GameObject go) where T : Component => (T)go.AddComponent(typeof(T));

	public static Texture2D Tex(string name) => new Texture2D(1, 1) { name = name };

	public static Texture[] Texs(string prefix, int count)
	{
		Texture[] textures = new Texture[count];
		for (int i = 0; i < count; i++) textures[i] = Tex(prefix + i);
		return textures;
	}

	public static AudioClip Clip(string name, float length = 1f) => new AudioClip(name, length);

	public static AudioClip[] Clips(string prefix, int count, float length = 1f)
	{
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Clip(prefix + i, length);
		return clips;
	}

	public static GUISkin Skin => skin ? skin : skin = new GUISkin { name = "Skin" };

	public static Renderer Mesh(this GameObject go, string shader = "Diffuse")
	{
		Renderer renderer = go.Add<MeshRenderer>();
		renderer.material = new Material("") { name = go.name, shader = Shader.Find(shader) };
		return renderer;
	}

	/// <summary>The main camera of tracks and hubs: follow and mouse-look cameras, "Speedo" and "Musicer".</summary>
	public static GameObject Camera(Vector3 position, AudioClip music)
	{
		GameObject cam = Obj("Main Camera", null, position);
		cam.tag = "MainCamera";
		cam.Add<UnityEngine.Camera>();
		cam.Add<AudioListener>();
		cam.Add<SmoothFollow>();
		cam.Add<MouseLook>();
		Obj("Speedo", cam).Add<Speedo>();
		Obj("Musicer", cam).Add<AudioSource>().clip = music;
		return cam;
	}

	public static GameObject Zone(string name, GameObject parent = null, Vector3 position = default)
	{
		GameObject zone = Obj(name, parent, position);
		zone.Add<BoxCollider>().isTrigger = true;
		return zone;
	}
}
