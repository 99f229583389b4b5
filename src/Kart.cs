/*
 * Drives a player-controlled kart from keyboard input through its WheelColliders every frame, and
 * also runs nitro, camera modes, respawning, race finishing, weapon pickups and rechargeable
 * specials. Update reads input, recomputes engine RPM and shifts gears, sets motor torque and
 * steering on wheels 0 and 1 and brake torque on wheels 2 and 3, then starts coroutines
 * (RespawnMe, FinishMe, UseWeapon, LaunchesRechargeable) for the timed effects. Start must run
 * first, because it caches the scene objects (camera follower, CoreGUI, the GM and dt instances,
 * every AIKart) that most other methods read. Hits from outside arrive through GotHitBy, PlantTNT,
 * SlowMeDown and GlitchMe, and effects on opponents go through the cached AIKart array. maxSpeed
 * is shared state: nitro multiplies it, SlowMeDown overwrites it, and both ReleaseNitro and
 * SlowMeDown set it back to awakeMaxSpeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rechargeable specials, in the order of the ids that SetThePowerUp maps to them.
/// </summary>
public enum MainPowerUp
{
    Dash,
    BigNitro,
    Receive,
    Dropbox,
    WindyFX,
    TripleMissile,
    CubeTires,
    BigStickyCake,
    Fogging,
    Blizzard,
    Mouse,
    Nails,
    Blindness,
    PowerInverse,
    Cannon,
    EpicDash,
    Lag
}

/// <summary>
/// Update sets Brake while Space is held and Drive otherwise; Brake puts 1000 brake torque on
/// wheels 2 and 3.
/// </summary>
public enum CarState
{
    Drive,
    Brake
}

/// <summary>
/// The required AudioSource is the engine voice: Update sets its pitch from engine RPM and
/// ParkBrake drops it to 0.2.
/// </summary>
[System.Serializable]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("CORE/Kart(Main)")]
[RequireComponent(typeof(AudioSource))]
public class Kart : MonoBehaviour
{
    /// <summary>
    /// The special fired by Q once crg.progress reaches crg.powerUpTime; SetThePowerUp sets it from
    /// an id.
    /// </summary>
    public MainPowerUp rechargeablePowerUp;
    /// <summary>
    /// Indexed directly: wheels 0 and 1 give the RPM and take motor torque and steering, 2 and 3
    /// take the Space brake, so at least four are needed. Start and ParkBrake loop over every
    /// entry.
    /// </summary>
    public WheelCollider[] wheels;
    public Transform[] wheelRenderers;
    /// <summary>
    /// Assigned to the Rigidbody's centerOfMass in Start, which puts the mass point 1.5 units below
    /// the local origin by default.
    /// </summary>
    public Vector3 centerOfGravity = new Vector3(0, -1.5f, 0);
    public Vector3 preferredRoboto = new Vector3(-7, 4, 7);
    /// <summary>
    /// Read by fixed slots: 1 is the nitro loop, 2 the common drop sound, 3 bomb and cannon, 4
    /// missile and fire, 5 Windy, 6 Glitch and Lag, so at least seven clips are needed.
    /// </summary>
    public AudioClip[] sfx;
    /// <summary>
    /// A random clip from here plays on impacts faster than 2 and at each step of
    /// AdjustHitDirection.
    /// </summary>
    public AudioClip[] hitFX;
    public Texture[] lightTexture;
    public Texture[] steerTexture;
    public Renderer steerObject;
    public int[] speedStages;
    /// <summary>
    /// Base motor force; Update divides it by the current gear ratio and scales it by acceleration
    /// and the vertical input.
    /// </summary>
    public float speed = 1000;
    /// <summary>
    /// Also scales maxSpeed once in Start by acceleration / 1.1, so the defaults 3000 and 1.3 give
    /// a limit of about 3545.
    /// </summary>
    public float acceleration = 1.3f;
    /// <summary>
    /// maxSpeed is multiplied by this when nitro starts and set back to awakeMaxSpeed on release,
    /// e.g. 3545 × 1.6 ≈ 5673 while boosting.
    /// </summary>
    public float nitroMultiplier = 1.6f;
    public float handling = 10.0f;
    /// <summary>
    /// Nitro reserve, drained at 40 per second while Shift is held; Start copies it into maxNOS,
    /// and UseWeaponNos adds to it.
    /// </summary>
    public float nos = 200;
    public float maxNOS = 200;
    /// <summary>
    /// Used only in the torque formula once engineRPM has reached maxSpeed.
    /// </summary>
    public float tiredSpeed = 750;
    /// <summary>
    /// ShiftGears upshifts when engineRPM reaches this value; Update also divides by it to set the
    /// engine pitch under throttle.
    /// </summary>
    public float maxEngineRPM = 10000;
    public float minEngineRPM = 8000;
    /// <summary>
    /// Compared against engineRPM, not against the Rigidbody's velocity, to choose between throttle
    /// torque and the capped torque in Update.
    /// </summary>
    public float maxSpeed = 3000;
    /// <summary>
    /// Indexed by currentGear. ShiftGears picks the lowest index whose ratio brings wheel 0's RPM
    /// under maxEngineRPM, or the highest index whose ratio keeps it above minEngineRPM.
    /// </summary>
    public float[] gearRatio;
    public int currentGear;
    /// <summary>
    /// Divisor for the engine pitch when the throttle is below 0.1. With 2900, an RPM of 1450 gives
    /// pitch 0.5, and any RPM under 580 is floored at 0.2.
    /// </summary>
    public int voiceDivider = 2900;
    public Renderer bodyMesh;
    public GameObject nosObject;
    /// <summary>
    /// Plays hit and weapon clips and is also the camera follow target: Start records its position,
    /// Update turns it 180 degrees while L is held, and camSmooth is pointed back at it after hits.
    /// </summary>
    public AudioSource hitFXAudioObject;
    public float engineRPM;
    /// <summary>
    /// The main camera is parented here in the Second camera mode.
    /// </summary>
    public Transform headBones;
    /// <summary>
    /// Picks the branch in UseWeapon: below 10 gives the basic version of a weapon, 10 or more the
    /// stronger one. EatMyBattery takes 1 to 4 off and floors it at 0.
    /// </summary>
    public int battery;
    /// <summary>
    /// Height above this kart at which PlantTNT holds a TNT.
    /// </summary>
    public int tntOffset = 6;
    public AudioClip[] tauntSFX;
    public AudioClip[] loseSFX;
    /// <summary>
    /// FinishMe starts once this exceeds gm.lapCount.
    /// </summary>
    public int currentLap = 1;
    /// <summary>
    /// Respawn point: RespawnMe drops the kart 15 units above it with currentRotation. Start seeds
    /// both from the starting transform.
    /// </summary>
    public Vector3 currentPosition;
    public Quaternion currentRotation;
    public int currentWaypoint;
    public int currentRank;
    public int carId;
    /// <summary>
    /// Used for the wrong-way check. Start looks for an object named Waypoint1, and GotNewWaypoint
    /// replaces it later.
    /// </summary>
    public Waypoint nextWaypoint;
    /// <summary>
    /// When set, Update flips the sign of the horizontal steering input.
    /// </summary>
    public bool inverseMode;
    /// <summary>
    /// When set, the Second camera takes retartdedPosition as its euler angles.
    /// </summary>
    public bool retardedHead;
    public Vector3 retartdedPosition;
    /// <summary>
    /// Local offset of the camera under headBones in Second mode.
    /// </summary>
    public Vector3 secondCameraPosition = new Vector3(0, 0, 1);
    public int diamonds;

    /// <summary>
    /// In Drift scenes, grows each frame by sideways speed times gm.charInfo[4] and gm.charInfo[5].
    /// FinishMe compares it with gm.drafter.
    /// </summary>
    public float driftScore;

    /// <summary>
    /// maxSpeed after the Start scaling, truncated to an int; nitro release and slowdowns restore
    /// maxSpeed to this.
    /// </summary>
    private int awakeMaxSpeed = 3000;
    private bool useNitro;
    /// <summary>
    /// While set, a new nitro cannot start. SlowMeDown also sets it, so nitro is blocked during a
    /// slowdown.
    /// </summary>
    private bool isUsingNitro;
    private bool isLookingBack;
    private bool alternativeCam;
    private bool usingAltCam;
    private bool nitroFromPickup;
    private bool hasItem;
    /// <summary>
    /// Cleared while respawning or while being thrown by a hit, so R does nothing then.
    /// </summary>
    private bool respawnable = true;
    private bool usablePowerUp;
    private bool canUseWeapon;
    private bool gotHit;
    /// <summary>
    /// Stops Update from starting FinishMe again on later frames.
    /// </summary>
    private bool alreadyOn;
    private bool isReversing;
    private bool rechargingNitro;
    /// <summary>
    /// While glitching is set, Update swaps the body shader every frame, and hadGlitch records
    /// which shader is currently on.
    /// </summary>
    private bool glitching;
    private bool hadGlitch;
    private Animator anim;
    private AIKart[] ais;
    private CarState curState = CarState.Drive;
    private SmoothFollow camSmooth;
    private MouseLook camLook;
    private GameObject newNitroTrailer;
    private GameObject tntObj;
    private GameObject dropbox;
    private string myWeapon;
    private CoreGUI crg;
    private dt pm;
    private GM gm;
    private TextMesh lcdDisplay;
    private Vector3 originPosition;
    private Vector3 hitDirection;
    private Vector3 awakeCamPos;
    /// <summary>
    /// Field of view the main camera eases toward during nitro; ReleaseNitro snaps it back to 60.
    /// </summary>
    private float nextField = 80f;
    /// <summary>
    /// The nitro FOV lerp step is deltaTime / dampVel, so at 60 fps with 0.4 each frame closes
    /// about 4% of the remaining gap.
    /// </summary>
    private float dampVel = 0.4f;
    private float minz = -1;
    private float lastPowerUp = -1;
    private float lastNitro;
    private Shader awakeShader;
    private Shader glitchShader;
    private AudioSource radioSource;
    /// <summary>
    /// Replaced in Start by the float array stored under the key "fxl"; index 5 sets the wheels'
    /// sideways grip.
    /// </summary>
    private float[] floats = new float[10];

    /// <summary>
    /// Caches scene objects once. Update uses crg, anim and lcdDisplay without checking them, so a
    /// CoreGUI, an Animator and an LCD child under steerObject must exist.
    /// </summary>
    public void Start()
    {
        // Without a Waypoint1 object, nextWaypoint stays unset and Update skips the lap, drift and
        // wrong-way checks.
        if (GameObject.Find("Waypoint1")) nextWaypoint = GameObject.Find("Waypoint1").GetComponent(typeof(Waypoint)) as Waypoint;
        currentPosition = transform.position;
        currentRotation = transform.rotation;
        awakeCamPos = hitFXAudioObject.transform.position;
        awakeShader = bodyMesh.material.shader;
        glitchShader = Shader.Find("FX/Glitch");
        maxSpeed *= (acceleration / 1.1f);
        // Copied after the scaling, so later restores bring back the scaled limit and not the
        // inspector value.
        awakeMaxSpeed = (int)maxSpeed;
        rigidbody.centerOfMass = centerOfGravity;
        maxNOS = nos;
        camSmooth = FindObjectOfType(typeof(SmoothFollow)) as SmoothFollow;
        pm = FindObjectOfType(typeof(dt)) as dt;
        crg = FindObjectOfType(typeof(CoreGUI)) as CoreGUI;
        gm = FindObjectOfType(typeof(GM)) as GM;
        ais = FindObjectsOfType(typeof(AIKart)) as AIKart[];
        anim = GetComponent(typeof(Animator)) as Animator;
        if (GameObject.Find("RadioSource")) radioSource = GameObject.Find("RadioSource").audio;
        // The LCD child of the steering object shows the speed each frame, rounded to whole units.
        lcdDisplay = (steerObject.transform.FindChild("LCD")).GetComponent(typeof(TextMesh)) as TextMesh;
        lcdDisplay.text = "0";
        // Index 5 must exist in the stored array for the loop below. Dividing by 20 maps the 1..20
        // driftiness scale to a stiffness from 0.05 up to 1.
        floats = PlayerPrefsX.GetFloatArray("fxl");
        // driftiness 1 (real drift) .. 20 (real grip) is the wheels' sideways grip
        foreach (WheelCollider wheel in wheels) { WheelFrictionCurve grip = wheel.sidewaysFriction; grip.stiffness = floats[5] / 20; wheel.sidewaysFriction = grip; }
    }

    // the player's input drives the kart; the race parts only run where there is a GM and a checkpoint
    public void Update()
    {
        float inputTorque = Input.GetAxis("Vertical");
        float inputSteer = inverseMode ? -Input.GetAxis("Horizontal") : Input.GetAxis("Horizontal");
        // Average RPM of the two driven wheels times the current ratio; for example, wheels at 400
        // and 600 rpm with ratio 3 give 1500.
        engineRPM = ((wheels[0].rpm + wheels[1].rpm) / 2) * gearRatio[currentGear];
        // Shifting runs before torque is computed, so a new gear's ratio already applies this
        // frame.
        ShiftGears();
        // Under throttle the pitch is 1 plus |RPM| / maxEngineRPM, so 5000 of 10000 gives 1.5.
        // Otherwise it follows RPM / voiceDivider with a floor of 0.2.
        if (inputTorque >= 0.1f) audio.pitch = Mathf.Abs(engineRPM / maxEngineRPM) + 1; else audio.pitch = Mathf.Max(Mathf.Abs(engineRPM / voiceDivider), 0.2f);
        // Only wheels 0 and 1 are driven and steered.
        for (int i = 0; i < 2; i++)
        {
            // Below the limit the torque is (speed / ratio) × acceleration × input, so 1000 / 2 ×
            // 1.3 × 1 = 650. At or above it the input is ignored and the torque is (speed / ratio)
            // / tiredSpeed − tiredSpeed, about −749 with the defaults, which works against further
            // RPM.
            if (engineRPM < maxSpeed) wheels[i].motorTorque = ((speed / gearRatio[currentGear]) * acceleration) * inputTorque;
            else wheels[i].motorTorque = ((speed / gearRatio[currentGear]) / tiredSpeed) - tiredSpeed;
            // The steer angle in degrees is handling times input, so it ranges up to ±10 by
            // default.
            wheels[i].steerAngle = handling * inputSteer;
        }
        anim.SetFloat("Speed", inputTorque);
        anim.SetFloat("Direction", inputSteer);
        // Velocity magnitude is in Unity units per second.
        lcdDisplay.text = rigidbody.velocity.magnitude.ToString("f0");

        curState = Input.GetKey(KeyCode.Space) ? CarState.Brake : CarState.Drive;
        // Brake torque goes on the rear pair only, so wheels 0 and 1 keep their motor torque while
        // braking.
        wheels[2].brakeTorque = wheels[3].brakeTorque = curState == CarState.Brake ? 1000 : 0;
        // respawnable blocks repeats until the 5-second wait in RespawnMe has ended.
        if (Input.GetKeyDown(KeyCode.R) && respawnable) StartCoroutine(RespawnMe());
        // Camera switching works only if a dt instance was found in Start.
        if (pm && Input.GetKeyDown(KeyCode.Alpha1)) SwitchCamera("First");
        if (pm && Input.GetKeyDown(KeyCode.Alpha2)) SwitchCamera("Second");
        isLookingBack = Input.GetKey(KeyCode.L);
        // Rotates hitFXAudioObject 180 degrees about Y while L is held and back to 0 otherwise.
        hitFXAudioObject.transform.localRotation = Quaternion.Euler(0, isLookingBack ? 180 : 0, 0);

        // nitro
        if (Input.GetKey(KeyCode.LeftShift) && nos > 0 && !isUsingNitro)
        {
            // Nitro starts once per press, because isUsingNitro stays set until ReleaseNitro. A
            // copy of nosObject is spawned as a trailer and parented to the kart, and ReleaseNitro
            // later leaves it to expire.
            isUsingNitro = useNitro = true;
            nosObject.SetActive(true);
            newNitroTrailer = Instantiate(nosObject, nosObject.transform.position, nosObject.transform.rotation) as GameObject;
            newNitroTrailer.transform.parent = transform;
            nosObject.audio.clip = sfx[1];
            nosObject.audio.Play();
            // Raising the limit lets the throttle branch of the torque formula work up to a higher
            // RPM.
            maxSpeed *= nitroMultiplier;
        }
        if (useNitro)
        {
            // At 40 per second, a full default tank of 200 lasts 5 seconds of holding.
            nos -= Time.deltaTime * 40;
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, nextField, Time.deltaTime / dampVel);
            // Releasing Shift or emptying the tank ends nitro on the same frame.
            if (!Input.GetKey(KeyCode.LeftShift) || nos <= 0) ReleaseNitro();
        }

        // Using a weapon needs both a held item and permission from CanUseWeapon.
        if (Input.GetKeyDown(KeyCode.E) && hasItem && canUseWeapon) StartCoroutine(UseWeapon(myWeapon));
        // The special becomes ready when crg.progress reaches crg.powerUpTime; UseSpecial resets
        // progress to 0.
        usablePowerUp = crg.progress >= crg.powerUpTime;
        if (Input.GetKeyDown(KeyCode.Q) && usablePowerUp) UseSpecial();
        // During a hit the kart is kinematic and eased toward hitDirection by 2 × deltaTime per
        // frame, while AdjustHitDirection moves the target step by step.
        if (gotHit) transform.position = Vector3.Lerp(transform.position, hitDirection, Time.deltaTime * 2);
        // Toggling every frame makes the body shader flicker at the frame rate.
        if (glitching) { hadGlitch = !hadGlitch; bodyMesh.material.shader = hadGlitch ? glitchShader : awakeShader; }
        // Everything below needs both a GM instance and a next waypoint.
        if (!gm || !nextWaypoint) return;
        // alreadyOn stops FinishMe from starting again on every frame after the last lap.
        if (currentLap > gm.lapCount && !alreadyOn) StartCoroutine(FinishMe());
        // Sideways speed is the velocity's component along the kart's right axis; velocity
        // (3,0,10) with right (1,0,0) adds 3 times the two multipliers.
        if (gm.sceneType == GameType.Drift) AddDriftScore(Mathf.Abs(Vector3.Dot(rigidbody.velocity, transform.right)));
        // Wrong way means the velocity points away from the next waypoint (a negative dot
        // product); standing still counts as the right way.
        crg.isWrongWay = Vector3.Dot(rigidbody.velocity, nextWaypoint.transform.position - transform.position) < 0;
    }

    /// <summary>
    /// Shows the CoreGUI together with this component, so enabling the kart also shows the HUD.
    /// </summary>
    public virtual void OnEnable()
    {
        if (crg) crg.enabled = true;
    }

    /// <summary>
    /// Disabling the kart, as FinishMe does, also hides the CoreGUI.
    /// </summary>
    public virtual void OnDisable()
    {
        if (crg) crg.enabled = false;
    }

    // nitro [ kill it after a while ]
    public virtual void ReleaseNitro()
    {
        // Update calls this only after a nitro start has created newNitroTrailer. The trailer gets
        // a KillYou with a lifetime of 6.
        newNitroTrailer.AddComponent(typeof(KillYou));
        (newNitroTrailer.GetComponent(typeof(KillYou)) as KillYou).lifeTime = 6;
        // The field of view snaps back to 60 instead of easing.
        Camera.main.fieldOfView = 60;
        isUsingNitro = false;
        useNitro = false;
        nosObject.SetActive(false);
        // Restores the limit from before nitro; this also ends any SlowMeDown limit early.
        maxSpeed = awakeMaxSpeed;
        nosObject.audio.clip = null;
    }

    // camera switcher
    public virtual void SwitchCamera(string camId)
    {
        // First acts only while the alternate camera is on. It re-enables pm and camSmooth and
        // detaches the camera from the head.
        if (camId == "First" && alternativeCam)
        {
            pm.enabled = true;
            alternativeCam = false;
            usingAltCam = false;
            camSmooth.enabled = true;
            Camera.main.transform.parent = null;
        }
        // Second parents the camera to headBones at secondCameraPosition and turns off both pm and
        // camSmooth.
        if (camId == "Second")
        {
            pm.enabled = false;
            alternativeCam = true;
            usingAltCam = true;
            camSmooth.enabled = false;
            Camera.main.transform.parent = headBones;
            Camera.main.transform.localPosition = secondCameraPosition;
            if (retardedHead)
            {
                // Only the euler angles are replaced. The copy is needed because
                // Transform.rotation returns a value, not a reference.
                Quaternion rotation2BGiven = Camera.main.transform.rotation;
                rotation2BGiven.eulerAngles = retartdedPosition;
                Camera.main.transform.rotation = rotation2BGiven;
            }
        }
    }

    // when we screw things up, the game sets us back in the track
    public virtual IEnumerator RespawnMe()
    {
        // Blocks further respawns until the 5-second wait below has passed.
        respawnable = false;
        // Drops the kart 15 units above the stored point and clears both velocities, so it does
        // not keep its old momentum.
        rigidbody.position = new Vector3(currentPosition.x, currentPosition.y + 15, currentPosition.z);
        rigidbody.rotation = currentRotation;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        yield return new WaitForSeconds(5);
        respawnable = true;
        bodyMesh.enabled = true;
    }

    // when we finish the race / winner!
    public virtual IEnumerator FinishMe()
    {
        // Set first, so Update does not start this coroutine again during the 0.2-second wait.
        alreadyOn = true;
        yield return new WaitForSeconds(0.2f);
        // Any rank after first is a loss: the kart is braked, plays Lose, registers its rank, id
        // and time, and disables itself.
        if (currentRank > 1)
        {
            StartCoroutine(gm.Finished(false));
            ParkBrake(true);
            anim.SetBool("Lose", true);
            gm.RegisterMe(currentRank, carId, gm.GetMyTime());
            enabled = false;
        }
        if (currentRank == 1)
        {
            // In Drift scenes, first place passes true to Finished only if driftScore is greater
            // than at least one of gm.drafter[0], [1] or [2]. Other scene types pass true
            // directly.
            if (gm.sceneType == GameType.Drift) if (driftScore > gm.drafter[0] || driftScore > gm.drafter[1] || !(driftScore <= gm.drafter[2])) StartCoroutine(gm.Finished(true)); else StartCoroutine(gm.Finished(false)); else StartCoroutine(gm.Finished(true));
            ParkBrake(true);
            anim.SetBool("Win", true);
            gm.RegisterMe(currentRank, carId, gm.GetMyTime());
            // Disabling here also runs OnDisable, which hides the CoreGUI.
            enabled = false;
        }
        // Each AIKart is then re-enabled and told to finish, one per frame.
        foreach(AIKart ai in ais)
        {
            ai.enabled = true;
            yield return null;
            StartCoroutine(ai.FinishMe());
        }
    }

    // gear things
    public virtual void ShiftGears()
    {
        // Upshift: scan from gear 0 for the first ratio that keeps wheel 0's RPM under
        // maxEngineRPM. With ratios {4,2,1} and 3000 rpm, 12000 is too high and 6000 fits, so gear
        // 1. If no ratio fits, the gear stays. Only wheel 0 is used here, while engineRPM averages
        // wheels 0 and 1.
        if (engineRPM >= maxEngineRPM)
        {
            var AppropriateGear = currentGear;
            for (int i = 0; i < gearRatio.Length; i++)
            {
                if (wheels[0].rpm * gearRatio[i] < maxEngineRPM)
                {
                    AppropriateGear = i;
                    print(AppropriateGear + " | " + wheels[0].rpm);
                    break;
                }
            }
            currentGear = AppropriateGear;
        }
        // Downshift: scan from the top gear down for the first ratio that lifts the RPM above
        // minEngineRPM. With {4,2,1} and 3000 rpm, 3000 and 6000 are too low and 12000 passes, so
        // gear 0.
        if (engineRPM <= minEngineRPM)
        {
            var AppropriateGear = currentGear;
            for (int j = gearRatio.Length - 1; j >= 0; j--)
            {
                if (wheels[0].rpm * gearRatio[j] > minEngineRPM)
                {
                    AppropriateGear = j;
                    print(j);
                    break;
                } 
            }
            currentGear = AppropriateGear;
        }
    }

    // when you bump into something || tnt attacher
    public virtual void OnCollisionEnter(Collision col)
    {
        // A sound plays only for impacts with a relative speed above 2.
        if (!(col.relativeVelocity.magnitude <= 2) && !(hitFX == null))
        {
            hitFXAudioObject.clip = hitFX[UnityEngine.Random.Range(0, hitFX.Length)];
            hitFXAudioObject.Play();
        }
        // tnt attacher
        if (col.gameObject.tag == "Opponent" || col.gameObject.tag == "Player") 
            if (tntObj)
            {
                // A held TNT passes to the kart that was hit. An AIKart takes it through PlantTNT;
                // in every case it is reparented to the other object's root, placed 4 units above
                // it, and this kart lets go.
                if ((AIKart) col.gameObject.GetComponent(typeof(AIKart))) ((AIKart) col.gameObject.GetComponent(typeof(AIKart))).PlantTNT(tntObj);
                tntObj.transform.parent = col.transform.root;
                tntObj.transform.position = col.transform.position + (col.transform.up * 4);
                tntObj = null;
            }
    }

    // park brake
    public virtual void ParkBrake(bool brake)
    {
        // Applies or releases 1000 brake torque on every wheel. Either way it also drops the
        // engine pitch and zeroes the animator's Speed and Direction.
        audio.pitch = 0.2f;
        anim.SetFloat("Speed", 0);
        anim.SetFloat("Direction", 0);
        foreach (WheelCollider wheel in wheels) if (brake) wheel.brakeTorque = 1000; else wheel.brakeTorque = 0;
    }

    // brakes with no sound
    public virtual void ParkBrakeLite(bool brake)
    {
        // Same wheel handling as ParkBrake, without touching audio or animation.
        foreach (WheelCollider wheel in wheels) if (brake) wheel.brakeTorque = 1000; else wheel.brakeTorque = 0;
    }

    // we got a waypoint, getting the next one, parameter needed for Hermit
    public virtual void GotNewWaypoint(Waypoint nxtWp) => nextWaypoint = nxtWp;

    // set the powerup from Hermit shield
    public virtual void SetThePowerUp(int id)
    {
        // Ids outside 0..16 leave the current special unchanged.
        if (id == 0) rechargeablePowerUp = MainPowerUp.Dash;
        if (id == 1) rechargeablePowerUp = MainPowerUp.BigNitro;
        if (id == 2) rechargeablePowerUp = MainPowerUp.Receive;
        if (id == 3) rechargeablePowerUp = MainPowerUp.Dropbox;
        if (id == 4) rechargeablePowerUp = MainPowerUp.WindyFX;
        if (id == 5) rechargeablePowerUp = MainPowerUp.TripleMissile;
        if (id == 6) rechargeablePowerUp = MainPowerUp.CubeTires;
        if (id == 7) rechargeablePowerUp = MainPowerUp.BigStickyCake;
        if (id == 8) rechargeablePowerUp = MainPowerUp.Fogging;
        if (id == 9) rechargeablePowerUp = MainPowerUp.Blizzard;
        if (id == 10) rechargeablePowerUp = MainPowerUp.Mouse;
        if (id == 11) rechargeablePowerUp = MainPowerUp.Nails;
        if (id == 12) rechargeablePowerUp = MainPowerUp.Blindness;
        if (id == 13) rechargeablePowerUp = MainPowerUp.PowerInverse;
        if (id == 14) rechargeablePowerUp = MainPowerUp.Cannon;
        if (id == 15) rechargeablePowerUp = MainPowerUp.EpicDash;
        if (id == 16) rechargeablePowerUp = MainPowerUp.Lag;
    }

    // gets the name of given powerup
    public static string ReturnPowerUpName(MainPowerUp plz) => plz == MainPowerUp.Dash ? "Dash" : plz == MainPowerUp.Receive ? "Receive" : plz == MainPowerUp.Dropbox ? "Dropbox" : plz == MainPowerUp.BigStickyCake ? "Sticky Cake" : plz == MainPowerUp.BigNitro ? "Big Nitro" : plz == MainPowerUp.WindyFX ? "Windy 301" : plz == MainPowerUp.TripleMissile ? "Triple Missle" : plz == MainPowerUp.CubeTires ? "Cube Tires" : plz == MainPowerUp.Fogging ? "Fogging" : plz == MainPowerUp.Blizzard ? "Blizzard" : plz == MainPowerUp.Mouse ? "Mouse" : plz == MainPowerUp.Nails ? "Nails" : plz == MainPowerUp.Blindness ? "Blindness" : plz == MainPowerUp.PowerInverse ? "Power Inverse" : plz == MainPowerUp.Cannon ? "Cannon" : plz == MainPowerUp.EpicDash ? "Epic Dash" : plz == MainPowerUp.Lag ? "Lag" : null;

    // add weapon [ active weapon at some point ]
    public virtual void AddWeapon(string whatYouHave) { hasItem = true; myWeapon = whatYouHave; crg.WhatIsMyWeapon(whatYouHave); }

    // use special
    public virtual void UseSpecial()
    {
        // The keys Receive can pick from. Each matches a branch in LaunchesRechargeable, so
        // Receive can produce only these seven effects.
        string[] sens = new string[] { "Dash", "BigNitro", "Dropbox", "Windy", "CubeTires", "BigStickyCake", "TripleMissile" };
        // Resetting progress makes usablePowerUp false again from the next frame until the bar
        // refills.
        crg.progress = 0;
        usablePowerUp = false;
        if (rechargeablePowerUp == MainPowerUp.Dash) StartCoroutine(LaunchesRechargeable("Dash"));
        if (rechargeablePowerUp == MainPowerUp.BigNitro) StartCoroutine(LaunchesRechargeable("BigNitro"));
        if (rechargeablePowerUp == MainPowerUp.Receive) StartCoroutine(LaunchesRechargeable(sens[UnityEngine.Random.Range(0, sens.Length)]));
        if (rechargeablePowerUp == MainPowerUp.Dropbox) StartCoroutine(LaunchesRechargeable("Dropbox"));
        if (rechargeablePowerUp == MainPowerUp.WindyFX) StartCoroutine(LaunchesRechargeable("Windy"));
        if (rechargeablePowerUp == MainPowerUp.CubeTires) StartCoroutine(LaunchesRechargeable("CubeTires"));
        if (rechargeablePowerUp == MainPowerUp.BigStickyCake) StartCoroutine(LaunchesRechargeable("BigStickyCake"));
        if (rechargeablePowerUp == MainPowerUp.TripleMissile) StartCoroutine(LaunchesRechargeable("TripleMissile"));
        if (rechargeablePowerUp == MainPowerUp.Lag) StartCoroutine(LaunchesRechargeable("Lag"));
        if (rechargeablePowerUp == MainPowerUp.Fogging) StartCoroutine(LaunchesRechargeable("Fogging"));
        if (rechargeablePowerUp == MainPowerUp.Blizzard) StartCoroutine(LaunchesRechargeable("Blizzard"));
        // Mouse and Blindness use the keys Mause and Blind, matching the branches in
        // LaunchesRechargeable.
        if (rechargeablePowerUp == MainPowerUp.Mouse) StartCoroutine(LaunchesRechargeable("Mause"));
        if (rechargeablePowerUp == MainPowerUp.Nails) StartCoroutine(LaunchesRechargeable("Nails"));
        if (rechargeablePowerUp == MainPowerUp.Blindness) StartCoroutine(LaunchesRechargeable("Blind"));
        if (rechargeablePowerUp == MainPowerUp.PowerInverse) StartCoroutine(LaunchesRechargeable("PowerInverse"));
        if (rechargeablePowerUp == MainPowerUp.Cannon) StartCoroutine(LaunchesRechargeable("Cannon"));
        if (rechargeablePowerUp == MainPowerUp.EpicDash) StartCoroutine(LaunchesRechargeable("EpicDash"));

    }

    // launches the rechargeable power up
    public virtual IEnumerator LaunchesRechargeable(string type)
    {
        Vector3 dirF = transform.TransformDirection(transform.forward);
        // Each branch is chosen by exact string match. Branches that wait keep the coroutine alive
        // until their timed undo; Dash adds 5 nitro.
        if (type == "Dash") StartCoroutine(UseWeaponNos(5));
        if (type == "BigNitro")
        {
            // Spawned 20 units behind and 5 above. The branches use rechargeablePrefab indexes 0
            // to 10, so the array needs at least 11 entries.
            var bigNitro = Instantiate(gm.rechargeablePrefab[0], transform.position + (-transform.forward * 20) + (transform.up * 5), transform.rotation) as GameObject;
            bigNitro.name = "Nitro";
            hitFXAudioObject.PlayOneShot(sfx[2]);
        }
        if (type == "Dropbox")
        {
            Instantiate(gm.rechargeablePrefab[1], transform.position + (-transform.forward * 10) + (Vector3.up * 10), transform.rotation);
            hitFXAudioObject.PlayOneShot(sfx[2]);
        }
        // Windy adds 8 nitro and stops every AIKart for 5 seconds. OpponentHitController(false)
        // brakes them, disables them and starts their EatMyBattery(5).
        if (type == "Windy")
        {
            AudioSource.PlayClipAtPoint(sfx[5], transform.position);
            StartCoroutine(UseWeaponNos(8));
            OpponentHitController(false);
            yield return new WaitForSeconds(5);
            OpponentHitController(true);
        }
        if (type == "CubeTires")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            // A cube tire goes on each wheel of each AIKart, placed at its renderer and parented
            // to its collider. The loop runs over the wheels array, so wheelRenderers must be at
            // least as long.
            for (var ai = 0; ai < ais.Length; ai++)
            {
                for(var ii = 0; ii < ais[ai].wheels.Length; ii++)
                {
                    var cubeTire = Instantiate(gm.rechargeablePrefab[2], ais[ai].wheelRenderers[ii].position, Quaternion.identity) as GameObject;
                    cubeTire.transform.parent = ais[ai].wheels[ii].transform;
                }
            }
            OpponentHitController(false);
            yield return new WaitForSeconds(5);
            OpponentHitController(true);
        }
        if (type == "BigStickyCake")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            Instantiate(gm.rechargeablePrefab[3], transform.position + (transform.up * 10) + (-transform.forward * 15), transform.rotation);
        }
        if (type == "TripleMissile")
        {
            hitFXAudioObject.PlayOneShot(sfx[4]);
            // Three missiles 15 units ahead, spread 10 units left, centre and right along the
            // kart's right axis.
            var missileOffsets = new int[] { -10,0,10 };
            for (var i = 0; i < 3; i++)
            {
                var missile = Instantiate(gm.rechargeablePrefab[4], transform.position + (transform.forward * 15) + (transform.right * missileOffsets[i]), transform.rotation) as GameObject;
                missile.gameObject.name = "NK_Nuke" + gameObject.name;
            }
        }
        if (type == "Lag") StartCoroutine(LagOtherPeople());
        if (type == "Fogging")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            for (int i = 0; i < ais.Length; i++)
            {
                // Fogging parents a cloud to each AIKart so it follows them; Blizzard below spawns
                // at their positions without parenting.
                var puffy = Instantiate(gm.rechargeablePrefab[5], ais[i].transform.position, ais[i].transform.rotation) as GameObject;
                puffy.transform.parent = ais[i].transform;
            }
        }
        if (type == "Blizzard")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            for (int i = 0; i < ais.Length; i++)
            {
                var puffy = Instantiate(gm.rechargeablePrefab[6], ais[i].transform.position, ais[i].transform.rotation) as GameObject;
            }
        }
        if (type == "Mause")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            for(var i = 0; i < 6; i++)
            {
                // Six rounds, each placing one mine within ±40 on world x and z and one mouse
                // within ±30 on world x only, both 30 units behind. The random offsets are in
                // world axes, not the kart's.
                var mine = Instantiate(gm.rechargeablePrefab[7], transform.position + (-transform.forward * 30) + new Vector3(UnityEngine.Random.insideUnitSphere.x * 40, 0, UnityEngine.Random.insideUnitSphere.z * 40), transform.rotation) as GameObject;
                mine.gameObject.name = "Mines";
                var mouse = Instantiate(gm.rechargeablePrefab[8], transform.position + (-transform.forward * 30) + new Vector3(UnityEngine.Random.insideUnitCircle.x * 30, 0, 0), transform.rotation) as GameObject;
                mouse.gameObject.name = "mau5";
            }
        }
        if (type == "Nails")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            for (var i = 0; i < 20; i++)
            {
                // Twenty needles 50 units behind, scattered within ±40 on world x and z.
                var needle = Instantiate(gm.rechargeablePrefab[9], transform.position + (-transform.forward * 50) + new Vector3(UnityEngine.Random.insideUnitSphere.x * 40, 0, UnityEngine.Random.insideUnitSphere.z * 40), transform.rotation) as GameObject;
                needle.gameObject.name = "Needles";
            }
        }
        if (type == "Blind")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            // Sets every AIKart's retardnessOffset to 100 for 5 seconds, then back to
            // gm.aiRetardnessOffset.
            for (var i = 0; i < ais.Length; i++) ais[i].retardnessOffset = 100;
            yield return new WaitForSeconds(5);
            for (var i = 0; i < ais.Length; i++) ais[i].retardnessOffset = gm.aiRetardnessOffset;
        }
        if (type == "PowerInverse")
        {
            hitFXAudioObject.PlayOneShot(sfx[2]);
            // Inverts every AIKart's steering for 10 seconds.
            for (var i = 0; i < ais.Length; i++) ais[i].inverseMode = true;
            yield return new WaitForSeconds(10);
            for (var i = 0; i < ais.Length; i++) ais[i].inverseMode = false;
        }
        if (type == "Cannon")
        {
            hitFXAudioObject.PlayOneShot(sfx[3]);
            // The cannon ball is spawned 15 units behind and named BigBomb.
            var cannonBall = Instantiate(gm.rechargeablePrefab[10], transform.position + (-transform.forward * 15), transform.rotation) as GameObject;
            cannonBall.gameObject.name = "BigBomb";
        }
        // EpicDash adds 30 nitro.
        if (type == "EpicDash") StartCoroutine(UseWeaponNos(30));
    }

    // use weapon
    public virtual IEnumerator UseWeapon(string what)
    {
        // Drop point 15 units behind the kart.
        Vector3 dropPos = transform.position + (-transform.forward * 15);
        RaycastHit hitPointingDown = new RaycastHit();
        Vector3 groundPoint = transform.TransformPoint(Vector3.down * 2);
        Quaternion groundRotation = transform.rotation;
        // When wheel 0 is off the ground and a ray straight down hits, ground drops use the hit
        // point and align to its normal. Otherwise they sit 2 units below the kart along its local
        // down and keep its rotation.
        if (Physics.Raycast(transform.position, Vector3.down, out hitPointingDown) && !wheels[0].isGrounded)
        {
            groundPoint = hitPointingDown.point;
            groundRotation = Quaternion.FromToRotation(Vector3.up, hitPointingDown.normal);
        }
        Vector3 dirF = transform.forward;
        Vector3 dirB = transform.TransformPoint(-transform.forward * 15);
        // The item and permission are cleared before anything spawns, so another E press during a
        // timed branch does nothing.
        hasItem = false; canUseWeapon = false;
        crg.ResetWeaponGUI();
        // Battery below 10 selects the basic version of each weapon, 10 or more the strong one.
        // Each branch first clamps battery, negatives to 0 and values above 10 to 10.
        if (battery < 10)
        {
            if (battery < 0) battery = 0;
            if (what == "TNT")
            {
                // The prefab comes from gm.weaponPrefab at crg.weaponId, the GUI's current weapon,
                // not from the what string.
                var tnt = Instantiate(gm.weaponPrefab[crg.weaponId], dropPos, transform.rotation) as GameObject;
                tnt.name = "TNT";
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            // NOS adds 3 nitro here and 7 in the strong branch.
            if (what == "NOS") StartCoroutine(UseWeaponNos(3));
            if (what == "Bomb")
            {
                // The bomb faces backwards (yaw + 180) and gets a small push along world back.
                var bomb = Instantiate(gm.weaponPrefab[crg.weaponId], dropPos, Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0)) as GameObject;
                bomb.rigidbody.AddForce(Vector3.back * 10);
                bomb.name = "Bomb";
                hitFXAudioObject.PlayOneShot(sfx[3]);
            }
            if (what == "Ice")
            {
                var ice = Instantiate(gm.weaponPrefab[crg.weaponId], dropPos, transform.rotation) as GameObject;
                ice.name = "Ice";
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            if (what == "Cooldown")
            {
                // Spawned 25 units ahead.
                var nuke = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + (transform.forward * 25), transform.rotation) as GameObject;
                nuke.gameObject.name = "NK_Nuke" + gameObject.name;
            }
            if (what == "Fire")
            {
                var fire = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + (transform.forward * 30), transform.rotation) as GameObject;
                fire.name = "Fire";
                fire.rigidbody.AddForce(dirF * 20);
                hitFXAudioObject.PlayOneShot(sfx[4]);
            }
            if (what == "Glitch")
            {
                AudioSource.PlayClipAtPoint(sfx[6], transform.position);
                // Glitch makes the AIKarts kinematic and braked, runs GlitchMe on them for 3
                // seconds, then restores them; the strong version lasts 6 seconds.
                OpponentHitControllerLite(false);
                for(var i = 0; i < ais.Length; i++)
                {
                    ais[i].GlitchMe(true);
                }
                yield return new WaitForSeconds(3f);
                for (var i = 0; i < ais.Length; i++)
                {
                    ais[i].GlitchMe(false);
                }
                OpponentHitControllerLite(true);
            }
            if (what == "Oil")
            {
                // Oil and glue land 30 units behind the ground point (40 for strong oil).
                var oil = Instantiate(gm.weaponPrefab[crg.weaponId], groundPoint + (-transform.forward * 30), groundRotation) as GameObject;
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            if (what == "FryingPan")
            {
                var pan = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + (transform.forward * 40), transform.rotation) as GameObject;
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            if (what == "Glue")
            {
                var glue = Instantiate(gm.weaponPrefab[crg.weaponId], groundPoint + (-transform.forward * 30), groundRotation) as GameObject;
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
        } else
        {
            if (battery > 10) battery = 10;
            if (what == "TNT")
            {
                    var tnt = Instantiate(gm.weaponPrefab[crg.weaponId], dropPos, transform.rotation) as GameObject;
                    tnt.name = "Nitro";
                    hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            if (what == "NOS") StartCoroutine(UseWeaponNos(7));
            if (what == "Bomb")
            {
                    var bomb = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + (-transform.forward * 15) + (transform.up * 4), Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0)) as GameObject;
                    bomb.rigidbody.AddForce(Vector3.back * 10);
                    bomb.name = "BigBomb";
                    hitFXAudioObject.PlayOneShot(sfx[3]);
            }
            if (what == "Cooldown")
            {
                    // The strong Cooldown also calls ChasingYou(gm, true) on its OnColliderDamage.
                    var nuke = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + (transform.forward * 25), transform.rotation) as GameObject;
                    nuke.gameObject.name = "NK_Nuke" + gameObject.name;
                    (nuke.GetComponent(typeof(OnColliderDamage)) as OnColliderDamage).ChasingYou(gm, true);
            }
            if (what == "Ice")
            {
                    var ice = Instantiate(gm.weaponPrefab[crg.weaponId], dropPos, transform.rotation) as GameObject;
                    hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            if (what == "Fire")
            {
                    // Four fires in a ring 30 units out (ahead, right, left, behind), each shifted
                    // along the kart's right axis by −10, −5, 5 and 10; the front one, for
                    // example, sits at forward × 30 − right × 10.
                    Vector3[] stuffToFire = new Vector3[4];
                    stuffToFire[0] = transform.forward * 30;
                    stuffToFire[1] = transform.right * 30;
                    stuffToFire[2] = -transform.right * 30;
                    stuffToFire[3] = -transform.forward * 30;
                    stuffToFire[0] += (transform.right * -10);
                    stuffToFire[1] += (transform.right * -5);
                    stuffToFire[2] += (transform.right * 5);
                    stuffToFire[3] += (transform.right * 10);
                    Vector3[] stuffToFireA = new Vector3[4];
                    // All four keep only the kart's yaw, dropping pitch and roll.
                    stuffToFireA[0] = new Vector3(0, transform.rotation.eulerAngles.y + 0, 0);
                    stuffToFireA[1] = new Vector3(0, transform.rotation.eulerAngles.y + 0, 0);
                    stuffToFireA[2] = new Vector3(0, transform.rotation.eulerAngles.y + 0, 0);
                    stuffToFireA[3] = new Vector3(0, transform.rotation.eulerAngles.y + 0, 0);
                    for (var i = 0; i < stuffToFire.Length; i++)
                    {
                        var bigFire = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + stuffToFire[i], Quaternion.Euler(stuffToFireA[i])) as GameObject;
                        bigFire.name = "BigFire" + gameObject.name;
                        // Each fire is scaled 5x and flagged as a missile that chases.
                        bigFire.transform.localScale = new Vector3(5, 5, 5);
                        (bigFire.GetComponent(typeof(OnColliderDamage)) as OnColliderDamage).isMissile = true;
                        (bigFire.GetComponent(typeof(OnColliderDamage)) as OnColliderDamage).ChasingYou(gm, true);
                    }
                    hitFXAudioObject.PlayOneShot(sfx[4]);
            }
            if (what == "Glitch")
            {
                AudioSource.PlayClipAtPoint(sfx[6], transform.position);
                OpponentHitControllerLite(false);
                for (var i = 0; i < ais.Length; i++)
                {
                    ais[i].GlitchMe(true);
                }
                yield return new WaitForSeconds(6f);
                for (var i = 0; i < ais.Length; i++)
                {
                    ais[i].GlitchMe(false);
                }
                OpponentHitControllerLite(true);
            }
            if (what == "Oil")
            {
                var oil = Instantiate(gm.weaponPrefab[crg.weaponId], groundPoint + (-transform.forward * 40), groundRotation) as GameObject;
                hitFXAudioObject.PlayOneShot(sfx[2]);
            } 
            if (what == "FryingPan")
            {
                var pan = Instantiate(gm.weaponPrefab[crg.weaponId], transform.position + (transform.forward * 40), transform.rotation) as GameObject;
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
            if (what == "Glue")
            {
                var glue = Instantiate(gm.weaponPrefab[crg.weaponId], groundPoint + (-transform.forward * 30), groundRotation) as GameObject;
                hitFXAudioObject.PlayOneShot(sfx[2]);
            }
        }
    }

    // got hit by something
    public virtual void GotHitBy(string what)
    {
        // These names match the names that weapons and specials give their spawns; any other name
        // is ignored. Every listed hit uses the TNT throw and costs battery with a 3-second tired
        // period.
        if (what == "TNT" || what == "Nitro" || what == "Bomb" || what == "BigBomb" || what == "Fire" || what == "BigFire" || what == "NK_Nuke" || what == "Mines" || what == "Needles" || what == "mau5")
        {
            // Kinematic, so the Update lerp toward hitDirection moves the kart instead of physics.
            rigidbody.isKinematic = true;
            respawnable = false;
            gotHit = true;
            originPosition = transform.position;
            StartCoroutine(AdjustHitDirection("TNT"));
            StartCoroutine(EatMyBattery(3));
        }
    }

    // when you get hit throws you in the air
    public virtual IEnumerator AdjustHitDirection(string likeWhat)
    {
        // A temporary object at the hit spot becomes the camera target and carries the hit sounds,
        // so the camera stays put while the kart is tossed.
        var hitSpot = new GameObject("nHi-Liter");
        if (!hitSpot.audio)
        {
            hitSpot.AddComponent(typeof(AudioSource));
            hitSpot.audio.minDistance = 10;
        }
        hitSpot.transform.position = originPosition;
        hitSpot.transform.rotation = currentRotation;
        camSmooth.target = hitSpot.transform;
        // Only the TNT style is implemented here.
        if (likeWhat == "TNT")
        {
            // Four one-second steps lower the target from 100 to 50, 25 and 10 units above the
            // origin, with a random spin at each of the first three. After the last second, gotHit
            // is cleared and physics takes over from wherever the lerp has brought the kart.
            hitDirection = originPosition + (Vector3.up * 100);
            transform.rotation = UnityEngine.Random.rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new WaitForSeconds(1);
            hitDirection = originPosition + (Vector3.up * 50);
            transform.rotation = UnityEngine.Random.rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new WaitForSeconds(1);
            hitDirection = originPosition + (Vector3.up * 25);
            transform.rotation = UnityEngine.Random.rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new WaitForSeconds(1);
            hitDirection = originPosition + (Vector3.up * 10);
            var rotation = transform.rotation;
            // Only the euler angles of the saved rotation are copied back.
            rotation.eulerAngles = currentRotation.eulerAngles;
            transform.rotation = rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new WaitForSeconds(1);
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            hitDirection = originPosition;
            gotHit = false;
            camSmooth.target = hitFXAudioObject.transform;
            // Physics, the camera target, the body renderer and respawning are restored before the
            // hit spot is destroyed.
            rigidbody.isKinematic = false;
            bodyMesh.renderer.enabled = true;
            respawnable = true;
            Destroy(hitSpot);
        }
    }

    // takes over a tnt stuck on us
    public virtual void PlantTNT(GameObject tnt)
    {
        // Stored, so that the next collision with an Opponent- or Player-tagged object hands it
        // on. Its Rigidbody and Collider are destroyed so it rides on the kart.
        tntObj = tnt;
        Destroy(tnt.rigidbody);
        Destroy(tnt.collider);
        tnt.transform.parent = transform;
        tnt.transform.position = transform.position + (transform.up * tntOffset);
    }

    // use nos
    public virtual IEnumerator UseWeaponNos(int howMuch)
    {
        // Adds to the tank without limiting the sum to maxNOS, so 200 plus EpicDash's 30 gives
        // 230.
        nos += howMuch;
        yield return new WaitForSeconds(0.1f);
    }

    // when you are 'tired'
    public virtual IEnumerator EatMyBattery(float duration)
    {
        // Plays a lose line, turns off pm, sets Lose and takes 1 to 4 battery. After the duration
        // it re-enables this component, releases every brake and restores pm and the animation.
        TalkNow(false);
        pm.enabled = false;
        anim.SetBool("Lose", true);
        battery -= UnityEngine.Random.Range(1, 5);
        if (battery < 0) battery = 0;
        yield return new WaitForSeconds(duration);
        enabled = true;
        ParkBrake(false);
        pm.enabled = true;
        anim.SetBool("Lose", false);
    }

    // control who's hitting : parameter bool since we have (){ true }
    public virtual void OpponentHitController(bool enable)
    {
        // With false, brakes and disables every AIKart and starts its EatMyBattery(5) on this
        // kart. With true, releases the brakes and re-enables them.
        foreach (AIKart ais2 in ais)
        {
            ais2.ParkBrake(!enable);
            ais2.enabled = enable;
            if (!enable) StartCoroutine(ais2.EatMyBattery(5));
        }
    }

    /// <summary>
    /// Same as OpponentHitController, but toggles the AIKarts' kinematic flag instead of disabling
    /// them.
    /// </summary>
    public virtual void OpponentHitControllerLite(bool enable)
    {
        foreach (AIKart ais2 in ais)
        {
            ais2.ParkBrake(!enable);
            ais2.rigidbody.isKinematic = !enable;
            if (!enable) StartCoroutine(ais2.EatMyBattery(5));
        }
    }

    public virtual void GlitchMe(bool gl)
    {
        // Turning the effect off puts the original shader back, since Update may have left the
        // glitch shader on.
        glitching = gl;
        if (!gl) bodyMesh.material.shader = awakeShader;
    }


    // lag people
    public virtual IEnumerator LagOtherPeople()
    {
        // Stops and releases opponents three times with random waits; for example, 2.5, 1.5, 3, 2
        // and 2 seconds add up to 11 seconds.
        hitFXAudioObject.PlayOneShot(sfx[6]);
        OpponentHitController(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 3f));
        OpponentHitController(true);
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        OpponentHitController(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        OpponentHitController(true);
        yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
        OpponentHitController(false);
        yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        OpponentHitController(true);
    }

    // slow me down
    public virtual IEnumerator SlowMeDown(float length, int howMuch)
    {
        // Setting isUsingNitro blocks nitro while slowed. maxSpeed is set straight to howMuch, and
        // an EatMyBattery of the same length runs alongside. After length seconds, maxSpeed is
        // restored.
        isUsingNitro = true;
        maxSpeed = howMuch;
        StartCoroutine(EatMyBattery(length));
        yield return new WaitForSeconds(length);
        maxSpeed = awakeMaxSpeed;
        isUsingNitro = false;
    }

    // talk when hit ? we cool
    public virtual void TalkNow(bool isTaunt)
    {
        // Plays a random taunt or lose clip on the shared radio, but only if nothing is already
        // playing there and the chosen list is not empty.
        if (isTaunt)
        {
            if (!radioSource.isPlaying && tauntSFX.Length > 0)
            {
                radioSource.clip = tauntSFX[UnityEngine.Random.Range(0, tauntSFX.Length)];
                radioSource.Play();
            }
        } else
        {
            if (!radioSource.isPlaying && loseSFX.Length > 0)
            {
                radioSource.clip = loseSFX[UnityEngine.Random.Range(0, loseSFX.Length)];
                radioSource.Play();
            }
        }
    }

    // create a new camera, when we are shot
    public virtual IEnumerator MakeNewCam(float duration)
    {
        // Holds the camera on a fixed spot at the kart's current position for duration seconds,
        // then points it back at hitFXAudioObject.
        var trg = new GameObject("NH");
        trg.transform.position = transform.position;
        trg.transform.rotation = currentRotation;
        camSmooth.target = trg.transform;
        yield return new WaitForSeconds(duration);
        camSmooth.target = hitFXAudioObject.transform;
        Destroy(trg);
    }

    // coin god hermit
    public virtual void AddCoins(int amnt) { gm.charInfo[2] += amnt; }

    // re-enabler its annoying + coroutine to re-animate
    public virtual IEnumerator EnableMe()
    {
        // Re-enables this component, which also runs OnEnable, and refreshes anim and crg. After
        // one second, if the CoreGUI is in the main menu, every MenuMan gets OnLogin.
        enabled = true; 
        anim = GetComponent(typeof(Animator)) as Animator;
        crg = FindObjectOfType(typeof(CoreGUI)) as CoreGUI;
        yield return new WaitForSeconds(1f);
        if (crg.isMainMenu)
        {
            var menus = FindObjectsOfType(typeof(MenuMan)) as MenuMan[];
            foreach (MenuMan menu in menus) menu.OnLogin();
        }
    }

    // adds drift scorez
    public virtual void AddDriftScore(float val) { if (gm) driftScore += (val * gm.charInfo[4] * gm.charInfo[5]); }

    // good boy
    public virtual bool HasWeapon() => hasItem;

    // can use that weapon ?
    public virtual void CanUseWeapon(bool canI) => canUseWeapon = canI;

    // is the power up used ?
    public virtual bool PowerUpHasUsed() => usablePowerUp;

    // default tag
    public virtual void Reset() => gameObject.tag = "Player";

    // main function uhh?
    public virtual void Main() { }
}
