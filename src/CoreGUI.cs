/*
 * Draws the in-race HUD every OnGUI pass from state read off the player Kart and the GM object,
 * and flags such as show, isPortalMode, isTimeTrial and isBossLevel pick which panels appear.
 * Awake finds the Speedo and Start then copies its dialPos, so the two must run in that order.
 * Start also finds or creates a shared "AS" audio object, binds Kart and GM, and picks the
 * recharge icon and recharge duration for the player's rechargeable power-up. LateUpdate advances
 * the recharge progress, schedules StopRandoming three seconds after a weapon roulette begins, and
 * limits the wrong-way sound to about once a second. The roulette shows random pickup textures
 * until StopRandoming sets stopRotate; OnGUI then shows pickupableTexture[weaponId], which
 * WhatIsMyWeapon sets, until ResetWeaponGUI clears the flags.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Inspector arrays need enough entries for the fixed indexes used below: textures up to 11 (13 for
/// the vignette), sfx up to 3, rechargeableTexture up to 16, pickupableTexture up to 19, and
/// rankTextures one per rank.
/// </summary>
[Serializable]
[AddComponentMenu("CORE/GUI(CORE)")]
public class CoreGUI : MonoBehaviour
{
	/// <summary>
	/// Indexed by weaponId, whose values WhatIsMyWeapon sets from 0 to 19, and drawn at random
	/// while the roulette spins.
	/// </summary>
	public Texture[] pickupableTexture;
	public Texture[] rechargeableTexture;
	public Texture[] avatars;
	public Texture[] textures;
	public Texture[] rankTextures;
	/// <summary>
	/// sfx[0] plays while the roulette spins, sfx[1] when it settles, sfx[2] for wrong way and
	/// sfx[3] from PlayThreeShots.
	/// </summary>
	public AudioClip[] sfx;
	public GUISkin skin;
	public string myName;
	public bool show;
	public bool isWrongWay;
	public bool isPortalMode;
	public bool isMainMenu;
	public bool isBossLevel;
	public bool isTimeTrial;
	public bool isCollecting;
	public bool disablePowerUp;
	public int weaponId;
	public int levelId;
	/// <summary>
	/// Seconds for a full recharge; progress counts seconds toward it in LateUpdate and may pass it
	/// by up to one frame's deltaTime.
	/// </summary>
	public float powerUpTime;
	public float progress;
	/// <summary>
	/// One flag per lap, read only by the time-trial lap list in OnGUI.
	/// </summary>
	public bool[] lapPassed = new bool[11];
	private UnityEngine.Rect rex;
	/// <summary>
	/// Slots 4-7 are the avatar rows and 8-11 the small rank badges beside them; slots 0-3 hold the
	/// same positions as 4-7.
	/// </summary>
	private LTRect[] rankersRect;
	/// <summary>
	/// Maps a rank to a kart id that indexes avatars; OnGUI reads ranks 1 to 4, so slot 0 is never
	/// drawn.
	/// </summary>
	private int[] rankers;
	/// <summary>
	/// wrRect is where the wrong-way text is drawn now; LeanTween moves it toward an offset of
	/// toRect.
	/// </summary>
	private LTRect wrRect;
	private LTRect toRect;
	private Kart player;
	private Speedo speedMeter;
	private GM gm;
	private AudioSource audioSrc;
	private Texture displayedRchg;
	private Vector2 dialPos;
	/// <summary>
	/// Time of the last wrong-way sound minus one frame; the start value of -1 lets the first
	/// warning play at once.
	/// </summary>
	private float wrongWaySoundTime;
	private float lastRankUpdated;
	private float lastWrongWayAnimator;
	/// <summary>
	/// Y positions of the time-trial lap lines, 25 pixels apart.
	/// </summary>
	private int[] lapLineY;
	/// <summary>
	/// rotateMe is true while the roulette spins; stopRotate is true once it has settled.
	/// </summary>
	private bool rotateMe;
	private bool stopRotate;
	private bool isAnimating;
	private bool initted;
	private bool isDriftMode;
	
	public CoreGUI()
	{
		// Positions come from the screen size at construction. At 1920x1080, wrRect starts at
		// (460, 604) and toRect at (560, 476).
		this.rex = new UnityEngine.Rect(10f, Screen.height - 165f, 225f, 150f);
		this.rankersRect = new LTRect[14];
		this.rankers = new int[8];
		this.wrRect = new LTRect(Screen.width / 2 - 500f, Screen.height / 2 + 64f, 1000f, 1000f);
		this.toRect = new LTRect(Screen.width / 2 - 400f, Screen.height / 2 - 64f, 1000f, 1000f);
		this.wrongWaySoundTime = -1f;
		this.lastRankUpdated = -1f;
		this.lastWrongWayAnimator = -1f;
		this.lapLineY = new int[11];
	}
	
	public virtual void Awake()
	{
		// Found by object name; Start reads its dialPos, and OnEnable and OnDisable switch it on
		// and off with this component.
		this.speedMeter = ((Speedo)(UnityEngine.GameObject.Find("Speedo").GetComponent(typeof(Speedo))));
		// Adds the vignette overlay at 20% opacity only when a texture is set at index 13.
		if (this.textures.Length > 13 && this.textures[13])
		{
			this.AddTexture("VIGNETTOR", 0.2f, this.textures[13]);
		}
	}
	
	public virtual void Start()
	{
		// Reuses one object named "AS" so all HUD sounds share one source, creating it on first
		// use.
		if (UnityEngine.GameObject.Find("AS") == null)
		{
			GameObject audioHolder = new GameObject("AS");
			audioHolder.AddComponent(typeof(AudioSource));
			this.audioSrc = audioHolder.audio;
		}
		else 
		{
			this.audioSrc = UnityEngine.GameObject.Find("AS").audio;
		}
		this.player = ((Kart)(UnityEngine.Object.FindObjectOfType(typeof(Kart))));
		this.dialPos = this.speedMeter.dialPos;
		this.gm = ((GM)(UnityEngine.Object.FindObjectOfType(typeof(GM))));
		// Menus and portal scenes don't draw the recharge bar, so no recharge icon is picked
		// there.
		if (this.isMainMenu == false && this.isPortalMode == false)
		{
			this.RechargeableTexture();
		}
		if (this.gm && this.gm.sceneType == GameType.Arcade || this.gm && this.gm.sceneType == GameType.TimeTrial)
		{
			this.player = ((Kart)(UnityEngine.Object.FindObjectOfType(typeof(Kart))));
		}
		// In time trials powerUpTime keeps its inspector value.
		if (this.isTimeTrial == false)
		{
			this.InitPowerUpTime();
		}
		this.InitForvarCounter();
		// Sets initted, so OnGUI does not rebuild the rectangles.
		this.InitRect();
	}
	
	/// <summary>
	/// Avatar rows sit at x=10 and y=100, 175, 250 and 325, 75 pixels apart. Each 32-pixel badge
	/// sits at x=68, overlapping the avatar's right edge, and 40 pixels below the top of its row.
	/// </summary>
	public virtual void InitRect()
	{
		this.rankersRect[0] = new LTRect(10f, 100f, 64f, 64f);
		this.rankersRect[1] = new LTRect(10f, 175f, 64f, 64f);
		this.rankersRect[2] = new LTRect(10f, 250f, 64f, 64f);
		this.rankersRect[3] = new LTRect(10f, 325f, 64f, 64f);
		this.rankersRect[4] = new LTRect(10f, 100f, 64f, 64f);
		this.rankersRect[5] = new LTRect(10f, 175f, 64f, 64f);
		this.rankersRect[6] = new LTRect(10f, 250f, 64f, 64f);
		this.rankersRect[7] = new LTRect(10f, 325f, 64f, 64f);
		this.rankersRect[12] = new LTRect(-60f, 325f, 64f, 64f);
		this.rankersRect[8] = new LTRect(68f, 140f, 32f, 32f);
		this.rankersRect[9] = new LTRect(68f, 215f, 32f, 32f);
		this.rankersRect[10] = new LTRect(68f, 290f, 32f, 32f);
		this.rankersRect[11] = new LTRect(68f, 365f, 32f, 32f);
		this.initted = true;
	}
	
	/// <summary>
	/// Sets slot i to 25*(i+1), so lap index 3 is drawn at y=100; slot 10 stays zero.
	/// </summary>
	public virtual void InitForvarCounter()
	{
		this.lapLineY[0] = 25;
		this.lapLineY[1] = 50;
		this.lapLineY[2] = 75;
		this.lapLineY[3] = 100;
		this.lapLineY[4] = 125;
		this.lapLineY[5] = 150;
		this.lapLineY[6] = 175;
		this.lapLineY[7] = 200;
		this.lapLineY[8] = 225;
		this.lapLineY[9] = 250;
	}
	
	/// <summary>
	/// The ifs are exclusive because each compares the same enum field. A power-up not listed
	/// leaves powerUpTime unchanged. The values must stay in step with InitPowerUpTimeForAI.
	/// </summary>
	public virtual void InitPowerUpTime()
	{
		if (this.player.rechargeablePowerUp == MainPowerUp.Dash)
		{
			this.powerUpTime = 30f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.BigNitro)
		{
			this.powerUpTime = 45f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Receive)
		{
			this.powerUpTime = 160f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.WindyFX)
		{
			this.powerUpTime = 160f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Dropbox)
		{
			this.powerUpTime = 60f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.TripleMissile)
		{
			this.powerUpTime = 45f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.CubeTires)
		{
			this.powerUpTime = 80f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.BigStickyCake)
		{
			this.powerUpTime = 80f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Lag)
		{
			this.powerUpTime = 90f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Fogging)
		{
			this.powerUpTime = 60f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Blizzard)
		{
			this.powerUpTime = 120f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Mouse)
		{
			this.powerUpTime = 165f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Nails)
		{
			this.powerUpTime = 165f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Blindness)
		{
			this.powerUpTime = 120f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.PowerInverse)
		{
			this.powerUpTime = 180f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Cannon)
		{
			this.powerUpTime = 60f;
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.EpicDash)
		{
			this.powerUpTime = 150f;
		}
	}
	
	/// <summary>
	/// Same duration table as InitPowerUpTime for any power-up value, returning 0 for ones not
	/// listed. For example, BigNitro gives 45.
	/// </summary>
	public static int InitPowerUpTimeForAI(MainPowerUp pwr)
	{
		return pwr == MainPowerUp.Dash ? 30 : pwr == MainPowerUp.BigNitro ? 45 : pwr == MainPowerUp.Receive ? 160 : pwr == MainPowerUp.WindyFX ? 160 : pwr == MainPowerUp.Dropbox ? 60 : pwr == MainPowerUp.TripleMissile ? 45 : pwr == MainPowerUp.CubeTires ? 80 : pwr == MainPowerUp.BigStickyCake ? 80 : pwr == MainPowerUp.Lag ? 90 : pwr == MainPowerUp.Fogging ? 60 : pwr == MainPowerUp.Blizzard ? 120 : pwr == MainPowerUp.Mouse ? 165 : pwr == MainPowerUp.Nails ? 165 : pwr == MainPowerUp.Blindness ? 120 : pwr == MainPowerUp.PowerInverse ? 180 : pwr == MainPowerUp.Cannon ? 60 : pwr == MainPowerUp.EpicDash ? 150 : 0;
	}
	
	/// <summary>
	/// The rank is used directly as an index, so it must lie in 0..7.
	/// </summary>
	public virtual void UpdateRankData(int id, int rank)
	{
		this.rankers[rank] = id;
	}
	
	/// <summary>
	/// OnGUI can run several times a frame, once per GUI event, so skin, full alpha and depth are
	/// set again on every call.
	/// </summary>
	public virtual void OnGUI()
	{
		UnityEngine.GUI.skin = this.skin;
		Color guiColor = UnityEngine.GUI.color;
		guiColor.a = 1f;
		UnityEngine.GUI.color = guiColor;
		UnityEngine.GUI.depth = 1;
		if (this.show)
		{
			// Covers an OnGUI call that comes before Start has built the rectangles.
			if (!this.initted)
			{
				this.InitRect();
			}
			if (this.isWrongWay && this.isPortalMode == false)
			{
				// Starts the ping-pong tween only when none is running, so repeated OnGUI calls
				// don't restart it. The target is toRect moved up and left by 10% of its
				// 1000-pixel size, which is 100 pixels. Since 400 + 100 = 500, the target x equals
				// wrRect's start x, and the text only bobs vertically, between y 604 and 376 at
				// 1080 pixels high.
				if (LeanTween.isTweening(this.wrRect) == false)
				{
					LeanTween.move(this.wrRect, new Vector2(toRect.rect.x - toRect.rect.width * 0.1f, toRect.rect.y - toRect.rect.height * 0.1f), 1, new Hashtable() { { "ease", new Func<float, float, float, float>(LeanTween.easeOutQuad) } , { "loopType", LeanTweenType.pingPong } });
				}
				ShadowAndOutline.DrawOutline(this.wrRect.rect, "WRONG WAY!", skin.GetStyle("WrongWay"), Color.white, new Color(0.6f, 0.05f, 0f), 2);
			}
			else 
			{
				// While the warning is off, the rectangle is reset on every call, so the next
				// warning starts from the lower position.
				this.wrRect = new LTRect(Screen.width / 2 - 500f, Screen.height / 2 + 64f, 1000f, 1000f);
			}
			if (this.isPortalMode == false && this.isTimeTrial == false)
			{
				// Avatars for ranks 1 and 2 are always drawn. On boss levels only these two
				// appear.
				UnityEngine.GUI.DrawTexture(this.rankersRect[4].rect, this.avatars[this.rankers[1]]);
				UnityEngine.GUI.DrawTexture(this.rankersRect[5].rect, this.avatars[this.rankers[2]]);
				if (this.isBossLevel == false)
				{
					if (this.gm.sceneType != GameType.Arcade && this.gm.sceneType != GameType.Drift)
					{
						UnityEngine.GUI.DrawTexture(this.rankersRect[6].rect, this.avatars[this.rankers[3]]);
						UnityEngine.GUI.DrawTexture(this.rankersRect[7].rect, this.avatars[this.rankers[4]]);
					}
					else if (this.gm.sceneType == GameType.Arcade || this.gm.sceneType == GameType.Drift)
					{
						// In Arcade and Drift scenes, gm.charInfo[5] decides how many more rows
						// appear: a value of 3 adds the third row, and 4 or more adds the fourth.
						if (this.gm.charInfo[5] > 2)
						{
							UnityEngine.GUI.DrawTexture(this.rankersRect[6].rect, this.avatars[this.rankers[3]]);
						}
						if (this.gm.charInfo[5] > 3)
						{
							UnityEngine.GUI.DrawTexture(this.rankersRect[7].rect, this.avatars[this.rankers[4]]);
						}
					}
				}
				UnityEngine.GUI.DrawTexture(this.rankersRect[8].rect, this.textures[4]);
				UnityEngine.GUI.DrawTexture(this.rankersRect[9].rect, this.textures[5]);
				if (this.isBossLevel == false)
				{
					if (this.gm.sceneType != GameType.Arcade && this.gm.sceneType != GameType.Drift)
					{
						UnityEngine.GUI.DrawTexture(this.rankersRect[10].rect, this.textures[6]);
						UnityEngine.GUI.DrawTexture(this.rankersRect[11].rect, this.textures[7]);
					}
					else if (this.gm.sceneType == GameType.Arcade || this.gm.sceneType == GameType.Drift)
					{
						if (this.gm.charInfo[5] > 2)
						{
							UnityEngine.GUI.DrawTexture(this.rankersRect[10].rect, this.textures[6]);
						}
						if (this.gm.charInfo[5] > 3)
						{
							UnityEngine.GUI.DrawTexture(this.rankersRect[11].rect, this.textures[7]);
						}
					}
				}
				// currentRank is 1-based, so rank 1 uses rankTextures[0].
				UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 150f, 40f, 128f, 128f), this.rankTextures[this.player.currentRank - 1]);
			}
			if (this.isPortalMode == false)
			{
				if (this.isTimeTrial == false)
				{
					// Shows the current lap over the total, such as "2 / 3".
					ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width - 110f, 150f, 1000f, 1000f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(player.currentLap.ToString("f0"), " / "), this.gm.lapCount.ToString()), this.skin.GetStyle("Lap"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
					ShadowAndOutline.DrawOutline(new UnityEngine.Rect(25f, 25f, 1000f, 1000f), gm.timeString, skin.GetStyle("Speed"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
					// isDriftMode is set only through IsDrifting. This shows the three gm.drafter
					// thresholds and the player's drift score.
					if (this.isDriftMode)
					{
						ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width / 3 - 500f, 5f, 1500f, 1500f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Gold : ", gm.drafter[0].ToString("f0")), " | Silver : "), gm.drafter[1].ToString("f0")), " | Bronze : "), gm.drafter[2].ToString("f0")), skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
						ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width / 3 - 500f, 30f, 1500f, 1500f), RuntimeServices.op_Addition("DRIFT Score : ", player.driftScore.ToString("f0")), skin.GetStyle("OutlinedCentr"), Color.white, Color.black, 2);
					}
					// In Blu challenges this shows the diamond count against the target.
					if (this.gm.challengeType == Challenges.Blu)
					{
						UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 420f, 5f, 64f, 64f), this.textures[8]);
						ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width - 370f, 30f, 1000f, 1000f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(player.diamonds.ToString(), " / "), gm.targetDiamonds.ToString()), skin.GetStyle("Speed"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
					}
				}
				else 
				{
					// Rebuilds the Y table if its first slot has been cleared to zero.
					if (this.lapLineY[0] == 0)
					{
						this.InitForvarCounter();
					}
					if (this.gm.challengeType == Challenges.GreenDiamond)
					{
						UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 350f, 5f, 64f, 64f), this.textures[8]);
						ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width - 290f, 30f, 1000f, 1000f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(player.diamonds.ToString(), " / "), gm.targetDiamonds.ToString()), skin.GetStyle("Speed"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
					}
					ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width - 110f, 30f, 1000f, 1000f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(player.currentLap.ToString("f0"), " / "), gm.lapCount.ToString()), skin.GetStyle("Lap"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
					ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width / 2 - 50f, 10f, 1000f, 1000f), this.gm.timeString, this.skin.GetStyle("Speed"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
					// Lap timers are read one-based. For lap index 2 this shows "Lap 3" with
					// gm.lapTimers[3] at y=75, and only once lapPassed[2] is set.
					for (int lap = 0; lap < this.gm.lapCount; lap += 1)
					{
						if (this.lapPassed[lap])
						{
							ShadowAndOutline.DrawOutline(new UnityEngine.Rect(25f, this.lapLineY[lap], 1000f, 1000f), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Lap ", (lap + 1).ToString()), " : "), GM.GetTimeString(this.gm.lapTimers[lap + 1])), this.skin.GetStyle("Speed"), Color.white, new Color(0.2f, 0.6f, 0.6f), 2);
						}
					}
				}
				if (this.disablePowerUp == false)
				{
					UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 150f, 40f, 128f, 16f), this.textures[2]);
					// The fill width is 128/powerUpTime*progress. With powerUpTime 45 and progress
					// 22.5 it is 64 pixels, half the bar.
					UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 150f, 40f, 128 / this.powerUpTime * this.progress, 16f), this.textures[3]);
					UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 250f, -15f, 128f, 128f), this.displayedRchg);
				}
			}
			// Shows the rigidbody's speed rounded with "f0" and followed by " Kmh".
			ShadowAndOutline.DrawOutline(new Rect(Screen.width - 330f, Screen.height - 250f, 1000f, 1000f), RuntimeServices.op_Addition(this.player.rigidbody.velocity.magnitude.ToString("f0"), " Kmh"), this.skin.GetStyle("Speed"), Color.white, Color.black, 2);
			ShadowAndOutline.DrawOutline(new Rect(Screen.width - 70f, Screen.height - 250f, 1000f, 1000f), RuntimeServices.op_Addition(this.player.battery.ToString("f0"), " x"), this.skin.GetStyle("Speed"), Color.white, Color.black, 2);
			ShadowAndOutline.DrawOutline(new Rect(Screen.width - 225f, Screen.height - 100f, 1000f, 1000f), "Nitros", this.skin.GetStyle("Grobold"), Color.white, Color.black, 2);
			UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 255f, Screen.height - 75f, 128f, 16f), this.textures[2]);
			// The nitro fill is scaled by nos/maxNOS. With nos 25 of 100 it is 32 of 128 pixels.
			UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 255f, Screen.height - 75f, 128f * this.player.nos / this.player.maxNOS, 16f), this.textures[3]);
			UnityEngine.GUILayout.BeginArea(new Rect(Screen.width - 120f, Screen.height - 250f, 1000f, 1000f));
			UnityEngine.GUILayout.Label(this.textures[0]);
			UnityEngine.GUILayout.EndArea();
			// Portal scenes show the values at gm.charInfo indexes 1, 2 and 5 beside textures 9,
			// 10 and 11.
			if (this.isPortalMode && this.isMainMenu == false)
			{
				UnityEngine.GUI.DrawTexture(new Rect(30f, 15f, 64f, 64f), this.textures[9]);
				ShadowAndOutline.DrawOutline(new UnityEngine.Rect(90f, 30f, 1000f, 1000f), RuntimeServices.op_Addition("x ", this.gm.charInfo[1].ToString()), this.skin.GetStyle("Speed"), Color.white, Color.black, 2);
				UnityEngine.GUI.DrawTexture(new Rect(Screen.width / 2 - 100f, 15f, 64f, 64f), this.textures[10]);
				ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width / 2 - 40f, 30f, 1000f, 1000f), RuntimeServices.op_Addition("x ", this.gm.charInfo[2].ToString()), this.skin.GetStyle("Speed"), Color.white, Color.black, 2);
				UnityEngine.GUI.DrawTexture(new Rect(Screen.width - 200f, 15f, 64f, 64f), this.textures[11]);
				ShadowAndOutline.DrawOutline(new UnityEngine.Rect(Screen.width - 140f, 30f, 1000f, 1000f), RuntimeServices.op_Addition("x ", this.gm.charInfo[5].ToString()), this.skin.GetStyle("Speed"), Color.white, Color.black, 2);
			}
			UnityEngine.GUILayout.BeginArea(new Rect(Screen.width / 2 - 75f, 0f, 128f, 128f));
			// While the player holds an unsettled weapon, each OnGUI call shows a random pickup
			// and starts sfx[0] whenever the source is silent. rotateMe lets LateUpdate schedule
			// the stop.
			if (this.player.HasWeapon() && this.stopRotate == false)
			{
				if (this.audioSrc.isPlaying == false)
				{
					this.audioSrc.clip = this.sfx[0];
					this.audioSrc.Play();
				}
				this.rotateMe = true;
				UnityEngine.GUILayout.Label(this.pickupableTexture[UnityEngine.Random.Range(0, this.pickupableTexture.Length)]);
			}
			// After settling, the chosen pickup stays on screen until ResetWeaponGUI clears
			// stopRotate.
			if (this.stopRotate == true && !object.ReferenceEquals(null, this.player))
			{
				UnityEngine.GUILayout.Label(this.pickupableTexture[this.weaponId]);
			}
			UnityEngine.GUILayout.EndArea();
		}
	}
	
	/// <summary>
	/// Puts the wrong-way rectangle near the screen centre with zero size. OnGUI replaces it
	/// whenever the warning is off.
	/// </summary>
	public virtual void RestartRect()
	{
		this.wrRect = new LTRect(Screen.width / 2 - 128f, Screen.height / 2 - 32f, 0f, 0f);
	}
	
	public virtual void LateUpdate()
	{
		// Unity's null comparison also catches a destroyed Kart, so the player is looked up again.
		if (null == this.player)
		{
			this.player = ((Kart)(UnityEngine.Object.FindObjectOfType(typeof(Kart))));
		}
		if (this.isPortalMode == false && this.disablePowerUp == false)
		{
			// progress only grows here; reaching powerUpTime stops it.
			if (this.progress < this.powerUpTime)
			{
				this.progress += Time.deltaTime;
			}
			// The IsInvoking check keeps it to one pending StopRandoming per roulette, three
			// seconds after it starts.
			if (this.player.HasWeapon() && this.rotateMe == true && IsInvoking("StopRandoming") == false)
			{
				this.Invoke("StopRandoming", 3f);
			}
			// If the sound plays at t=10.00 with deltaTime 0.02, wrongWaySoundTime becomes 9.98, and the next
			// sound waits for the first frame with t above 10.98.
			if (isWrongWay == true && Time.time - 1f > this.wrongWaySoundTime)
			{
				this.wrongWaySoundTime = Time.time - Time.deltaTime;
				this.audioSrc.PlayOneShot(this.sfx[2]);
			}
		}
		// The time-trial repeat uses the same timing. If the block above already played this
		// frame, wrongWaySoundTime has just moved forward, so this test fails and the sound does not play
		// twice.
		if (isTimeTrial == true && isWrongWay == true && Time.time - 1f > this.wrongWaySoundTime)
		{
			this.wrongWaySoundTime = Time.time - Time.deltaTime;
			this.audioSrc.PlayOneShot(this.sfx[2]);
		}
	}
	
	/// <summary>
	/// Creates a full-screen overlay object with the given alpha. Position (0.5, 0.5) is the
	/// viewport centre, and z=1000 layers it in front of GUITextures with lower z.
	/// </summary>
	public virtual void AddTexture(string textureName, float transparency, Texture texturei)
	{
		GameObject overlay = new GameObject(textureName);
		overlay.AddComponent(typeof(GUITexture));
		overlay.transform.position = new Vector3(0.5f, 0.5f, 1000);
		Color overlayColor = overlay.guiTexture.color;
		overlayColor.a = transparency;
		overlay.guiTexture.color = overlayColor;
		overlay.guiTexture.texture = texturei;
	}
	
	/// <summary>
	/// Plays the settle sound, switches OnGUI from random textures to weaponId, and lets the Kart
	/// fire.
	/// </summary>
	public virtual void StopRandoming()
	{
		this.audioSrc.clip = this.sfx[1];
		this.audioSrc.Play();
		this.stopRotate = true;
		this.rotateMe = false;
		this.player.CanUseWeapon(true);
	}
	
	/// <summary>
	/// Binds a newly spawned Kart and refreshes its recharge icon.
	/// </summary>
	public virtual void SearchPlayerAgain()
	{
		this.player = ((Kart)(UnityEngine.Object.FindObjectOfType(typeof(Kart))));
		this.RechargeableTexture();
	}
	
	/// <summary>
	/// Icon indexes follow the same power-up order as InitPowerUpTime, 0 to 16. A power-up not
	/// listed keeps the previous icon.
	/// </summary>
	public virtual void RechargeableTexture()
	{
		if (this.player.rechargeablePowerUp == MainPowerUp.Dash)
		{
			this.displayedRchg = this.rechargeableTexture[0];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.BigNitro)
		{
			this.displayedRchg = this.rechargeableTexture[1];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Receive)
		{
			this.displayedRchg = this.rechargeableTexture[2];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.WindyFX)
		{
			this.displayedRchg = this.rechargeableTexture[3];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Dropbox)
		{
			this.displayedRchg = this.rechargeableTexture[4];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.TripleMissile)
		{
			this.displayedRchg = this.rechargeableTexture[5];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.CubeTires)
		{
			this.displayedRchg = this.rechargeableTexture[6];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.BigStickyCake)
		{
			this.displayedRchg = this.rechargeableTexture[7];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Lag)
		{
			this.displayedRchg = this.rechargeableTexture[8];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Fogging)
		{
			this.displayedRchg = this.rechargeableTexture[9];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Blizzard)
		{
			this.displayedRchg = this.rechargeableTexture[10];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Mouse)
		{
			this.displayedRchg = this.rechargeableTexture[11];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Nails)
		{
			this.displayedRchg = this.rechargeableTexture[12];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Blindness)
		{
			this.displayedRchg = this.rechargeableTexture[13];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.PowerInverse)
		{
			this.displayedRchg = this.rechargeableTexture[14];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.Cannon)
		{
			this.displayedRchg = this.rechargeableTexture[15];
		}
		if (this.player.rechargeablePowerUp == MainPowerUp.EpicDash)
		{
			this.displayedRchg = this.rechargeableTexture[16];
		}
	}
	
	/// <summary>
	/// Each name maps to an even id from 0 to 18. When battery is exactly 10 it takes the odd id
	/// one higher instead, so "Bomb" gives 6, or 7 at battery 10. An unknown name leaves weaponId
	/// unchanged.
	/// </summary>
	public virtual void WhatIsMyWeapon(string name)
	{
		if (this.player.battery == 10)
		{
			if (name == "TNT")
			{
				this.weaponId = 1;
			}
			if (name == "NOS")
			{
				this.weaponId = 3;
			}
			if (name == "Cooldown")
			{
				this.weaponId = 5;
			}
			if (name == "Bomb")
			{
				this.weaponId = 7;
			}
			if (name == "Ice")
			{
				this.weaponId = 9;
			}
			if (name == "Fire")
			{
				this.weaponId = 11;
			}
			if (name == "Glitch")
			{
				this.weaponId = 13;
			}
			if (name == "Oil")
			{
				this.weaponId = 15;
			}
			if (name == "FryingPan")
			{
				this.weaponId = 17;
			}
			if (name == "Glue")
			{
				this.weaponId = 19;
			}
		}
		else 
		{
			if (name == "TNT")
			{
				this.weaponId = 0;
			}
			if (name == "NOS")
			{
				this.weaponId = 2;
			}
			if (name == "Cooldown")
			{
				this.weaponId = 4;
			}
			if (name == "Bomb")
			{
				this.weaponId = 6;
			}
			if (name == "Ice")
			{
				this.weaponId = 8;
			}
			if (name == "Fire")
			{
				this.weaponId = 10;
			}
			if (name == "Glitch")
			{
				this.weaponId = 12;
			}
			if (name == "Oil")
			{
				this.weaponId = 14;
			}
			if (name == "FryingPan")
			{
				this.weaponId = 16;
			}
			if (name == "Glue")
			{
				this.weaponId = 18;
			}
		}
	}
	
	/// <summary>
	/// Re-arms the roulette so the next pickup spins again.
	/// </summary>
	public virtual void ResetWeaponGUI()
	{
		this.stopRotate = false;
		this.rotateMe = false;
	}
	
	public virtual void PlayThreeShots(AudioSource audioObj)
	{
		// Plays sfx[3] once at this object's position through Unity's temporary one-shot source.
		AudioSource.PlayClipAtPoint(this.sfx[3], this.transform.position);
	}
	
	public virtual void IsDrifting(bool drift)
	{
		this.isDriftMode = drift;
	}
	
	/// <summary>
	/// Uses GUILayout, so it has to be called during an OnGUI pass. The box width is
	/// progress/powerUpTime*200, so 30 of 60 seconds gives 100.
	/// </summary>
	public virtual void KartStatus(int i)
	{
		UnityEngine.GUILayout.Label(RuntimeServices.op_Addition(this.player.rigidbody.velocity.magnitude.ToString("f0"), " Kmh"), this.skin.GetStyle("Speed"));
		UnityEngine.GUILayout.Label(RuntimeServices.op_Addition(this.player.nos.ToString(), " ml"), this.skin.GetStyle("Grobold"));
		UnityEngine.GUILayout.Label(Kart.ReturnPowerUpName(this.player.rechargeablePowerUp), this.skin.GetStyle("Grobold"));
		UnityEngine.GUILayout.Box(string.Empty, GUILayout.MaxWidth(this.progress / this.powerUpTime * 200f));
	}
	
	public virtual void OnDisable()
	{
		// Keeps the Speedo's enabled state matching this HUD.
		if (this.speedMeter)
		{
			this.speedMeter.enabled = false;
		}
	}
	
	public virtual void OnEnable()
	{
		if (this.speedMeter)
		{
			this.speedMeter.enabled = true;
		}
	}
	
	public virtual void Main()
	{
	}
	
}
