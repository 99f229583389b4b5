/*
 * The career's story scenes: `Awake`, the opening story pages (Cutscener) that lead to the first
 * portal hub, and `Credits`, the end credits (EndCredits playing its "nxd_crd" clip), which return
 * to the s64 hub.
 */
using UnityEngine;

public static class StoryScenes
{
	public static void Awake()
	{
		GameObject pages = Parts.Obj("Pages");
		pages.Add<AudioSource>();
		Cutscener story = pages.Add<Cutscener>();
		story.frames = Parts.Texs("page", 6);
		story.sfx = Parts.Clips("page_turn", 2);
		story.destination = "sft_portal";
		story.skin = Parts.Skin;
	}

	public static void Credits()
	{
		GameObject credits = Parts.Obj("Credits");
		credits.Add<Animation>().clip = new AnimationClip("nxd_crd", 10);
		credits.Add<EndCredits>();
	}
}
