/*
 * Drives a computer-controlled kart: each frame it steers toward a separate waypointer object,
 * works out engine RPM from the first two wheel colliders, picks a gear and applies motor torque
 * and steering angle. GotNewWaypoint moves that waypointer, while waypointContainer and curwp
 * record which waypoints respawns and collisions aim at. Picked-up weapons, a timed rechargeable
 * special, nitro fuel and boss throws run as coroutines that spawn prefabs from the GM's arrays or
 * act on otherPlayer, the karts found at start, through dynamic property and method calls. A hit
 * makes the body kinematic and walks it up and down through hitDirection until AdjustHitDirection
 * hands it back to physics. Battery, held between 0 and 10, picks the weaker or stronger form of
 * each weapon, and Start must run first because it fills otherPlayer, gm, wpObj, lcdDisplay and
 * the saved shader.
 */
using System;
using System.Collections;
using System.Collections.Generic;
[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.Rigidbody))]
[UnityEngine.AddComponentMenu("CORE/Kart(AI)")]
[UnityEngine.RequireComponent(typeof(UnityEngine.AudioSource))]
public partial class AIKart : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Chooses which special UseSpecial launches, and is passed to CoreGUI.InitPowerUpTimeForAI in
    /// Start to get powerUpTime.
    /// </summary>
    public MainPowerUp rechargeablePowerUp;
    /// <summary>
    /// Only indices 0 and 1 get motor torque and steering in Update, and their average rpm is the
    /// engine RPM; ShiftGears reads wheels[0] alone, while ParkBrake and ParkBrakeLite act on every
    /// entry.
    /// </summary>
    public UnityEngine.WheelCollider[] wheels;
    /// <summary>
    /// Read index by index alongside wheels when CubeTires places a cube on each of another kart's
    /// wheels, so it needs at least as many entries as wheels.
    /// </summary>
    public UnityEngine.Transform[] wheelRenderers;
    public UnityEngine.AudioSource hitFXAudioObject;
    /// <summary>
    /// Local-space offset written to rigidbody.centerOfMass in Start; the default puts it 1.5 units
    /// below the kart's origin.
    /// </summary>
    public UnityEngine.Vector3 centerOfGravity = new UnityEngine.Vector3(0, -1.5f, 0);
    /// <summary>
    /// Indices 1, 3, 4, 5, 6, 7, 8 and 9 are played by nitro, bombs and the cannon, fire and
    /// missiles, Windy, glitch and lag, Blind, CubeTires and PowerInverse, so the array needs at
    /// least ten clips.
    /// </summary>
    public UnityEngine.AudioClip[] sfx;
    /// <summary>
    /// One random clip plays on a hard collision and at each step of the hit sequence;
    /// OnCollisionEnter skips its sound when this is null.
    /// </summary>
    public UnityEngine.AudioClip[] hitFX;
    public UnityEngine.Texture[] lightTexture;
    public UnityEngine.Texture[] steerTexture;
    public UnityEngine.GameObject nosObject;
    public UnityEngine.Renderer steerObject;
    public int[] speedStages;
    /// <summary>
    /// Numerator of the per-gear motor torque in Update.
    /// </summary>
    public float speed = 1000f;
    public float handling = 10f;
    /// <summary>
    /// Torque multiplier, scaled together with maxSpeed by InitJerkiness.
    /// </summary>
    public float acceleration = 1.3f;
    /// <summary>
    /// Nitro fuel counted in frames: Update starts nitro while this is above zero and takes one
    /// away each frame until it reaches zero.
    /// </summary>
    public int nos = 500;
    public int maxNOS = 500;
    /// <summary>
    /// Used only once engineRPM reaches maxSpeed, where torque becomes speed / ratio / tiredSpeed -
    /// tiredSpeed; with speed 1000, ratio 2 and 750 that is about -749.3, so the wheels are pushed
    /// back instead of driven.
    /// </summary>
    public float tiredSpeed = 750f;
    /// <summary>
    /// ShiftGears shifts up once engineRPM reaches this value and down once it falls to
    /// minEngineRPM.
    /// </summary>
    public float maxEngineRPM = 10000f;
    public float minEngineRPM = 8000f;
    /// <summary>
    /// Compared against engineRPM, not road speed; nitro raises it and ReleaseNitro and SlowMeDown
    /// set it back to awakeMaxSpeed.
    /// </summary>
    public float maxSpeed = 3000f;
    /// <summary>
    /// Seconds between rechargeable specials; progressX counts up to it.
    /// </summary>
    public int powerUpTime;
    /// <summary>
    /// Kept between 0 and 10; exactly 10 selects the odd, stronger prefab in WeaponIDReturner, and
    /// anything below 10 takes the weaker branch of UseWeapon.
    /// </summary>
    public int battery;
    public UnityEngine.Color debugColor;
    /// <summary>
    /// currentRank decides in FinishMe whether the win or lose animation plays before the result is
    /// registered with gm.
    /// </summary>
    public int currentLap = 1;
    public int currentRank = 1;
    public int carId;
    public UnityEngine.AudioClip[] tauntSFX;
    public UnityEngine.AudioClip[] loseSFX;
    /// <summary>
    /// Both are taken from the transform in Start; currentRotation is the orientation restored at
    /// the end of the hit sequence.
    /// </summary>
    public UnityEngine.Vector3 currentPosition;
    public UnityEngine.Quaternion currentRotation;
    public int currentWaypoint;
    /// <summary>
    /// Must hold at least one ratio, since Update reads gearRatio[currentGear] every frame;
    /// currentGear is only changed by ShiftGears to a valid index.
    /// </summary>
    public float[] gearRatio;
    public int currentGear;
    /// <summary>
    /// Divides engine RPM for the idle engine pitch when the AI is not pressing forward.
    /// </summary>
    public int voiceDivider = 2900;
    public UnityEngine.Renderer bodyMesh;
    /// <summary>
    /// Target for CanSeeWaypoint's linecast and for the facing set on respawn and after kart
    /// collisions; GotNewWaypoint replaces it.
    /// </summary>
    public Waypoint waypointContainer;
    /// <summary>
    /// Height above this kart at which a planted TNT object is held.
    /// </summary>
    public int tntOffset = 6;
    /// <summary>
    /// Used as both the radius and the length of the forward sphere cast that looks for karts
    /// ahead.
    /// </summary>
    public int retardnessOffset = 30;
    /// <summary>
    /// Exclusive upper bound of the random x shift added to each new waypointer position; with 35
    /// the shift is 1 to 34 world units.
    /// </summary>
    public int randomRetardness = 35;
    /// <summary>
    /// Switches NavigateTowardsWaypoint to the steering formula that uses the sine of the angle
    /// instead of its scaled arc tangent.
    /// </summary>
    public bool retarded;
    /// <summary>
    /// Negates the final steering value; the PowerInverse special sets it on other karts for ten
    /// seconds.
    /// </summary>
    public bool inverseMode;
    /// <summary>
    /// Gates the upside-down respawn in Update; RespawnMe and GotHitBy clear it so only one respawn
    /// or hit sequence owns the body at a time.
    /// </summary>
    public bool respawnable = true;
    public bool driftMode;
    public float driftScore;
    public bool isBoss;
    public string[] bossWeapons;
    /// <summary>
    /// Seconds a boss waits between random throws from bossWeapons.
    /// </summary>
    public float throwRate;
    /// <summary>
    /// engineRPM, inputSteer and inputTorque are rewritten every frame by Update and
    /// NavigateTowardsWaypoint.
    /// </summary>
    float engineRPM;
    float inputSteer;
    float inputTorque;
    float minz = -1f;
    /// <summary>
    /// Starts at -10 so a boss throws on its first frame whenever throwRate is 10 or less: at time
    /// 0, 0 - (-10) = 10 is not below a throwRate of 5.
    /// </summary>
    float lastWeaponBoss = -10f;
    float magnitudor;
    /// <summary>
    /// Multiplier applied to the waypointer's world x while another kart is in the way, set from
    /// the sphere cast's hit point.
    /// </summary>
    float raycaster;
    float lastPowerUp = -1f;
    float wrongWayDetector = -1f;
    float retardedTimer;
    float retardedWheel;
    /// <summary>
    /// Seconds since the last special; Update adds deltaTime and UseSpecial sets it back to zero.
    /// </summary>
    float progressX;
    UnityEngine.Animator anim;
    CarState curState = CarState.Drive;
    /// <summary>
    /// Clone of nosObject made when nitro starts and parented to the kart; ReleaseNitro gives it a
    /// KillYou with lifeTime 6.
    /// </summary>
    UnityEngine.GameObject newNitroTrailer;
    /// <summary>
    /// Steering target that NavigateTowardsWaypoint aims at, created in Start and moved by
    /// GotNewWaypoint.
    /// </summary>
    UnityEngine.GameObject wpObj;
    /// <summary>
    /// TNT object currently planted on this kart; a collision with another kart passes it on and
    /// clears this field.
    /// </summary>
    UnityEngine.GameObject tntObj;
    UnityEngine.Shader awakeShader;
    /// <summary>
    /// Start replaces this placeholder with the karts found in the scene, and every effect aimed at
    /// opponents enumerates it.
    /// </summary>
    UnityScript.Lang.Array otherPlayer = new UnityScript.Lang.Array(8);
    Waypoint awakePointer;
    GM gm;
    UnityEngine.Vector3 originPosition;
    UnityEngine.Vector3 hitDirection;
    string myWeapon;
    UnityEngine.AudioSource radioSource;
    UnityEngine.Shader glitchShader;
    Kart plyr;
    Waypoint curwp;
    UnityEngine.GameObject debugPos;
    UnityEngine.TextMesh lcdDisplay;
    /// <summary>
    /// Snapshot of maxSpeed from Start, truncated to int, used to undo nitro and SlowMeDown.
    /// </summary>
    int awakeMaxSpeed = 3000;
    /// <summary>
    /// usableNitro gates the start of a nitro burst and useNitro marks that fuel is draining; both
    /// flip back when nos runs out.
    /// </summary>
    bool useNitro;
    bool usableNitro = true;
    bool isBraking;
    /// <summary>
    /// True while the sphere cast sees another kart ahead, which bends the target sideways and caps
    /// torque.
    /// </summary>
    bool alternativeWaypointer;
    /// <summary>
    /// While set, Update pulls the kart's position toward hitDirection each frame.
    /// </summary>
    bool gotHit;
    /// <summary>
    /// hasItem and canUseWeapon are both set by AddWeapon and both cleared when UseWeapon starts.
    /// </summary>
    bool canUseWeapon;
    bool hasItem;
    bool isWrongWay;
    bool usablePowerUp;
    bool isReversing;
    bool alreadyOn;
    /// <summary>
    /// glitching turns on the per-frame shader swap and hadGlitch records which shader was last
    /// applied.
    /// </summary>
    bool glitching;
    bool hadGlitch;
    public virtual new void Start() {
        // Scene objects named "Waypoint_Start", "Waypoint1" and "RadioSource" must exist, because
        // their components are used without null checks.
        awakePointer = (Waypoint)(UnityEngine.GameObject.Find("Waypoint_Start").GetComponent(typeof(Waypoint)));
        waypointContainer = (Waypoint)(UnityEngine.GameObject.Find("Waypoint1").GetComponent(typeof(Waypoint)));
        curwp = awakePointer;
        // Collects every AIKart in the scene, this one included, then adds the player's Kart to
        // the same list.
        otherPlayer = (UnityScript.Lang.Array)((AIKart[])UnityEngine.Object.FindObjectsOfType(typeof(AIKart)));
        otherPlayer.Add(((Kart)UnityEngine.Object.FindObjectOfType(typeof(Kart))));
        plyr = ((Kart)UnityEngine.Object.FindObjectOfType(typeof(Kart)));
        int playerIndex;
        // Drops list entries whose carId, read dynamically, equals this kart's, which takes this
        // kart out of its own opponent list; Kart must therefore expose carId.
        for (playerIndex = 0; playerIndex < otherPlayer.length; playerIndex++) if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(UnityScript.Lang.UnityRuntimeServices.GetProperty(otherPlayer[playerIndex], "carId"), carId)) otherPlayer.RemoveAt(playerIndex);
        // Empty helper object that NavigateTowardsWaypoint moves to the local target each frame.
        debugPos = new UnityEngine.GameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition(this.name, " | DEBUG"));
        currentPosition = this.transform.position;
        currentRotation = this.transform.rotation;
        glitchShader = UnityEngine.Shader.Find("FX/Glitch");
        // Named after the root object; it starts at the start waypoint's successor shifted 1 to 14
        // units on x, since integer Random.Range excludes its maximum.
        wpObj = new UnityEngine.GameObject(Boo.Lang.Runtime.RuntimeServices.op_Addition(this.transform.root.name, "_Waypointer"));
        wpObj.transform.position = awakePointer.next.position + new UnityEngine.Vector3(UnityEngine.Random.Range(1, 15), 0, 0);
        wpObj.transform.rotation = awakePointer.next.rotation;
        gm = (GM)(UnityEngine.Object.FindObjectOfType(typeof(GM)));
        // Kept so GlitchMe and the glitch flicker can put the original shader back.
        awakeShader = bodyMesh.material.shader;
        powerUpTime = CoreGUI.InitPowerUpTimeForAI(rechargeablePowerUp);
        bodyMesh.gameObject.tag = "Opponent";
        // TextMesh on the "LCD" child of steerObject, which Update fills with the current speed.
        lcdDisplay = (UnityEngine.TextMesh)(steerObject.transform.FindChild("LCD").GetComponent(typeof(UnityEngine.TextMesh)));
        lcdDisplay.text = "0";
        // Reads handling, so handling has to be set before Start runs.
        InitMagnitudor();
        this.rigidbody.centerOfMass = centerOfGravity;
        anim = (UnityEngine.Animator)(this.GetComponent(typeof(UnityEngine.Animator)));
        // Both snapshots come from Start's values; if InitJerkiness is called afterwards,
        // ReleaseNitro and SlowMeDown restore this unscaled maxSpeed.
        maxNOS = nos;
        awakeMaxSpeed = (int)(maxSpeed);
        UnityEngine.WheelHit groundHit;
        int wheelIndex = 0;
        UnityEngine.WheelCollider[] wheelArray = wheels;
        for (int wheelCount = wheelArray.Length; wheelIndex < wheelCount; wheelIndex++) {
            // Only wheels touching the ground when Start runs get the lower forward and sideways
            // stiffness; wheels in the air keep their friction.
            if (wheelArray[wheelIndex].GetGroundHit(out groundHit)) {
                UnityEngine.WheelFrictionCurve forwardCurve;
                forwardCurve = wheelArray[wheelIndex].forwardFriction;
                forwardCurve.stiffness = 0.12f;
                wheelArray[wheelIndex].forwardFriction = forwardCurve;
                UnityEngine.WheelFrictionCurve sidewaysCurve;
                sidewaysCurve = wheelArray[wheelIndex].sidewaysFriction;
                sidewaysCurve.stiffness = 0.1f;
                wheelArray[wheelIndex].sidewaysFriction = sidewaysCurve;
            }
        }
        // One radio source for the whole scene, shared by all karts' taunt and lose lines in
        // TalkNow.
        radioSource = UnityEngine.GameObject.Find("RadioSource").audio;
    }
    // the waypointer steers and drives; weapons, boss throws, the special, nitro (raised by the player's 1.6) and the hit states follow
    public virtual void Update() {
        // Sets inputSteer and inputTorque for this frame.
        NavigateTowardsWaypoint();
        // Applied after navigation so the finished steering value is flipped.
        if (inverseMode) inputSteer = -inputSteer;
        // Average rpm of the two driven wheels times the current ratio; 500 and 700 rpm at ratio 4
        // give 2400.
        engineRPM = (wheels[0].rpm + wheels[1].rpm) / 2 * gearRatio[currentGear];
        // Runs before torque is applied so the torque uses the gear chosen this frame.
        ShiftGears();
        for (int wheelIndex = 0; wheelIndex < 2; wheelIndex++) {
            // Below maxSpeed, torque = speed / ratio * acceleration * inputTorque, for example
            // 1000 / 4 * 1.3 * 1 = 325; at or above it a fixed value that ignores input is
            // applied.
            if (engineRPM < maxSpeed) wheels[wheelIndex].motorTorque = speed / gearRatio[currentGear] * acceleration * inputTorque; else wheels[wheelIndex].motorTorque = speed / gearRatio[currentGear] / tiredSpeed - tiredSpeed;
            // The steering angle in degrees is handling times inputSteer, so handling 10 with full
            // steer gives 10 degrees.
            wheels[wheelIndex].steerAngle = handling * inputSteer;
        }
        // When driving forward, pitch is |rpm / maxEngineRPM| + 1, so 5000 of 10000 gives 1.5;
        // otherwise it is |rpm / voiceDivider| with a floor of 0.2.
        if (!(inputTorque < 0.1f)) this.audio.pitch = UnityEngine.Mathf.Abs(engineRPM / maxEngineRPM) + 1; else this.audio.pitch = UnityEngine.Mathf.Max(UnityEngine.Mathf.Abs(engineRPM / voiceDivider), 0.2f);
        anim.SetFloat("Speed", inputTorque);
        anim.SetFloat("Direction", inputSteer);
        // Shows rigidbody speed in metres per second with no decimals.
        lcdDisplay.text = this.rigidbody.velocity.magnitude.ToString("f0");
        // UseWeapon clears both flags before its first yield, so each pickup launches once.
        if (hasItem && canUseWeapon) StartCoroutine_Auto(UseWeapon(myWeapon));
        // Boss throws run on their own timer, independent of pickups, and overwrite myWeapon with
        // a random entry from bossWeapons.
        if (isBoss && !(UnityEngine.Time.time - lastWeaponBoss < throwRate)) {
            lastWeaponBoss = UnityEngine.Time.time;
            myWeapon = bossWeapons[UnityEngine.Random.Range(0, bossWeapons.Length)];
            StartCoroutine_Auto(UseWeapon(myWeapon));
        }
        // Once progressX reaches powerUpTime the special is armed, and UseSpecial disarms it and
        // resets progressX in the same frame.
        if (progressX < powerUpTime) progressX += UnityEngine.Time.deltaTime; else usablePowerUp = true;
        if (usablePowerUp) UseSpecial();
        // Nitro starts whenever fuel is present and no burst is running; with the default 500 fuel
        // it starts on the first frame and lasts 500 frames.
        if (nos > 0 && usableNitro) {
            usableNitro = false;
            useNitro = true;
            nosObject.SetActive(true);
            // The clone is the visible trail parented to the kart, while nosObject itself carries
            // the looping sound.
            newNitroTrailer = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(nosObject, nosObject.transform.position, nosObject.transform.rotation);
            newNitroTrailer.transform.parent = this.transform;
            nosObject.audio.clip = sfx[1];
            nosObject.audio.Play();
            // With maxSpeed 3000 the cap becomes 4800; ReleaseNitro sets it back to awakeMaxSpeed
            // instead of dividing.
            maxSpeed *= 1.6f;
        }
        if (useNitro) {
            // Drains one unit per frame, so a burst lasts longer in seconds at lower frame rates.
            nos--;
            if (!(nos > 0)) {
                ReleaseNitro();
                // Re-arming here lets any fuel added later, for example by UseWeaponNos, start a
                // new burst the next frame.
                usableNitro = true;
            }
        }
        // transform.up.y below zero means the kart has tilted past 90 degrees; RespawnMe clears
        // respawnable at once, so only one respawn starts.
        if (respawnable && this.transform.up.y < 0) StartCoroutine_Auto(RespawnMe());
        // Moves deltaTime * 2 of the remaining distance each frame, about 3.3 percent at 60 frames
        // per second.
        if (gotHit) this.transform.position = UnityEngine.Vector3.Lerp(this.transform.position, hitDirection, UnityEngine.Time.deltaTime * 2);
        if (glitching) {
            // Alternates the glitch and original shader every frame until GlitchMe(false) is
            // called.
            hadGlitch = !hadGlitch;
            if (hadGlitch) bodyMesh.material.shader = glitchShader; else bodyMesh.material.shader = awakeShader;
        }
        // Adds the sideways part of the velocity, its dot product with transform.right, once per
        // frame.
        if (driftMode) AddDriftScore(UnityEngine.Mathf.Abs(UnityEngine.Vector3.Dot(this.rigidbody.velocity, this.transform.right)));
    }
    /// <summary>
    /// Maps handling 7, 8, 9 and 10 to 120, 70, 50 and 40, and anything above 10 to 25; other
    /// values, such as below 7 or a fraction up to 10, leave magnitudor as it was.
    /// </summary>
    public virtual void InitMagnitudor() {
        if (handling == 7) magnitudor = 120;
        if (handling == 8) magnitudor = 70;
        if (handling == 9) magnitudor = 50;
        if (handling == 10) magnitudor = 40;
        if (!(handling <= 10)) magnitudor = 25;
    }
    /// <summary>
    /// Scales maxSpeed and acceleration by a table keyed on the stage; stage 1 and unlisted stages
    /// change nothing, stage -2 all but stops the kart, and the factors multiply, so calling it
    /// twice compounds them.
    /// </summary>
    public virtual void InitJerkiness(int jerkyStage) {
        if (jerkyStage == -2) {
            maxSpeed *= 1e-06f;
            acceleration *= 5e-06f;
        }
        if (jerkyStage == -1) {
            maxSpeed *= 0.7f;
            acceleration *= 0.6f;
        }
        if (jerkyStage == 2) {
            maxSpeed *= 1.05f;
            acceleration *= 1.05f;
        }
        if (jerkyStage == 3) {
            maxSpeed *= 1.1f;
            acceleration *= 1.1f;
        }
        if (jerkyStage == 4) {
            maxSpeed *= 1.15f;
            acceleration *= 1.2f;
        }
        if (jerkyStage == 5) {
            maxSpeed *= 1.3f;
            acceleration *= 1.3f;
        }
        if (jerkyStage == 0) {
            maxSpeed *= 1.7f;
            acceleration *= 1.5f;
        }
        if (jerkyStage == 6) {
            maxSpeed *= 1.5f;
            acceleration *= 1.5f;
        }
        if (jerkyStage == 7) {
            maxSpeed *= 2;
            acceleration *= 2;
        }
        if (jerkyStage == 8) {
            maxSpeed *= 3;
            acceleration *= 2.5f;
        }
        if (jerkyStage == 9) {
            maxSpeed *= 6;
            acceleration *= 4.5f;
        }
    }
    /// <summary>
    /// True only when the linecast's first hit is the waypoint's own transform; false with no
    /// container, no hit, or anything in between.
    /// </summary>
    public virtual bool CanSeeWaypoint() {
        bool canSee;
        if (waypointContainer) {
            UnityEngine.RaycastHit lineHit;
            canSee = UnityEngine.Physics.Linecast(this.transform.position, waypointContainer.transform.position, out lineHit) && lineHit.transform == waypointContainer.transform;
        } else canSee = false;
        return canSee;
    }
    /// <summary>
    /// Needs newNitroTrailer from an earlier nitro start; the trailer is left in place with a
    /// KillYou lifetime of 6 while the sound and nosObject are switched off.
    /// </summary>
    public virtual void ReleaseNitro() {
        newNitroTrailer.AddComponent(typeof(KillYou));
        ((KillYou)(newNitroTrailer.GetComponent(typeof(KillYou)))).lifeTime = 6;
        useNitro = false;
        nosObject.SetActive(false);
        nosObject.audio.clip = null;
        maxSpeed = awakeMaxSpeed;
    }
    /// <summary>
    /// Places the kart near the current waypoint 10 units up with a random 10 to 29 unit x and z
    /// offset, then holds respawnable off for five seconds so a still-tilted kart does not respawn
    /// again.
    /// </summary>
    public virtual IEnumerator RespawnMe() {
        UnityEngine.RaycastHit respnRaycast;
        respnRaycast = default(UnityEngine.RaycastHit);
        respawnable = false;
        // A physics-driven body faces waypointContainer but is placed from curwp; a kinematic one
        // is both placed and turned from waypointContainer.
        if (!this.rigidbody.isKinematic) {
            UnityEngine.Vector3 relative = waypointContainer.transform.position - this.transform.position;
            UnityEngine.Quaternion lookerz = UnityEngine.Quaternion.LookRotation(relative);
            this.rigidbody.rotation = lookerz;
            this.rigidbody.position = curwp.transform.position + new UnityEngine.Vector3(UnityEngine.Random.Range(10, 30), 10, UnityEngine.Random.Range(10, 30));
            {
                // Zeroing both velocities stops momentum from before the respawn carrying over.
                this.rigidbody.velocity = UnityEngine.Vector3.zero;
                this.rigidbody.angularVelocity = UnityEngine.Vector3.zero;
            }
        } else {
            this.transform.position = waypointContainer.transform.position + new UnityEngine.Vector3(UnityEngine.Random.Range(10, 30), 10, UnityEngine.Random.Range(10, 30));
            this.transform.rotation = waypointContainer.transform.rotation;
        }
        yield return new UnityEngine.WaitForSeconds(5);
        respawnable = true;
        // Shows the body again after the wait.
        bodyMesh.enabled = true;
    }
    /// <summary>
    /// Re-enables the component, waits 0.3 seconds, then brakes and registers rank, car and time
    /// with gm; rank 1 plays "Win", higher ranks "Lose", and a rank below 1 does neither.
    /// </summary>
    public virtual IEnumerator FinishMe() {
        this.enabled = true;
        alreadyOn = true;
        yield return new UnityEngine.WaitForSeconds(0.3f);
        if (currentRank > 1) {
            ParkBrake(true);
            anim.SetBool("Lose", true);
            gm.RegisterMe(currentRank, carId, gm.GetMyTime());
        }
        if (currentRank == 1) {
            ParkBrake(true);
            anim.SetBool("Win", true);
            gm.RegisterMe(currentRank, carId, gm.GetMyTime());
        }
    }
    /// <summary>
    /// When engineRPM reaches maxEngineRPM it takes the lowest gear whose ratio times wheel 0's rpm
    /// is below the maximum; with ratios {4, 3, 2}, 3000 rpm and a maximum of 10000, 12000 fails
    /// and 9000 passes, giving gear 1.
    /// </summary>
    public virtual void ShiftGears() {
        int newGear;
        if (!(engineRPM < maxEngineRPM)) {
            newGear = currentGear;
            for (int gear = 0; gear < gearRatio.Length; gear++) {
                if (!(wheels[0].rpm * gearRatio[gear] >= maxEngineRPM)) {
                    newGear = gear;
                    break;
                }
            }
            currentGear = newGear;
        }
        // Downshift scans from the last gear back for the first one whose product is above
        // minEngineRPM; if no gear qualifies, the current gear stays.
        if (!(engineRPM > minEngineRPM)) {
            newGear = currentGear;
            for (int gear = gearRatio.Length - 1; gear >= 0; gear--) {
                if (!(wheels[0].rpm * gearRatio[gear] <= minEngineRPM)) {
                    newGear = gear;
                    break;
                }
            }
            currentGear = newGear;
        }
    }
    public virtual void OnCollisionEnter(UnityEngine.Collision col) {
        // Hit sound only for contacts faster than 2 units per second in relative velocity.
        if (!(col.relativeVelocity.magnitude <= 2) && hitFX != null) {
            hitFXAudioObject.clip = hitFX[UnityEngine.Random.Range(0, hitFX.Length)];
            hitFXAudioObject.Play();
        }
        // Touching an object tagged with this exact string sends the kart through RespawnMe.
        if (col.gameObject.tag == "Environtment") {
            StartCoroutine_Auto(RespawnMe());
            UnityEngine.MonoBehaviour.print(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(this.gameObject.name, " | FUCKING AI RESPAWNED DUE TO KISSES "), col.gameObject.name));
        }
        UnityEngine.Quaternion waypointLook;
        UnityEngine.Vector3 relative;
        UnityEngine.Quaternion lookerz;
        // On the first contact with another kart outside a hit sequence, this kart's motion and
        // the other's linear velocity are zeroed and this kart is turned toward waypointContainer.
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "Opponent") {
            if (!gotHit) {
                waypointLook = UnityEngine.Quaternion.LookRotation(waypointContainer.transform.position);
                {
                    this.rigidbody.angularVelocity = UnityEngine.Vector3.zero;
                    this.rigidbody.velocity = UnityEngine.Vector3.zero;
                }
                col.rigidbody.velocity = UnityEngine.Vector3.zero;
                relative = waypointContainer.transform.position - this.transform.position;
                lookerz = UnityEngine.Quaternion.LookRotation(relative);
                this.rigidbody.rotation = lookerz;
            }
            // Passes planted TNT to the kart it touched via PlantTNT, then reparents it to that
            // kart's root 4 units above, overriding PlantTNT's tntOffset placement, and clears the
            // field so it moves only once.
            if (tntObj) {
                if (col.gameObject.GetComponent(typeof(AIKart))) ((AIKart)(col.gameObject.GetComponent(typeof(AIKart)))).PlantTNT(tntObj);
                if (col.gameObject.GetComponent(typeof(Kart))) ((Kart)(col.gameObject.GetComponent(typeof(Kart)))).PlantTNT(tntObj);
                tntObj.transform.parent = col.transform.root;
                tntObj.transform.position = col.transform.position + col.transform.up * 4;
                tntObj = null;
            }
        }
    }
    /// <summary>
    /// Puts the waypointer 15 units ahead of the new waypoint along its forward, then adds a random
    /// world x shift; a waypoint at (100, 0, 0) facing +z with randomRetardness 35 gives x between
    /// 101 and 134, z 15.
    /// </summary>
    public virtual void GotNewWaypoint(UnityEngine.Transform newWay, UnityEngine.Quaternion newRot, Waypoint wpx, Waypoint curw) {
        UnityEngine.Vector3 target = newWay.position + newWay.forward * 15;
        target.x = target.x + UnityEngine.Random.Range(1, randomRetardness);
        wpObj.transform.position = target;
        wpObj.transform.rotation = newRot;
        waypointContainer = wpx;
        curwp = curw;
    }
    public virtual void NavigateTowardsWaypoint() {
        UnityEngine.Vector3 localTarget;
        localTarget = default(UnityEngine.Vector3);
        UnityEngine.RaycastHit sphereHit;
        // The target is flattened to the kart's own height and turned into local space, so x is
        // sideways and z is ahead; while avoiding, the target's world x is first multiplied by
        // raycaster.
        if (!alternativeWaypointer) localTarget = this.transform.InverseTransformPoint(new UnityEngine.Vector3(wpObj.transform.position.x, this.transform.position.y, wpObj.transform.position.z)); else localTarget = this.transform.InverseTransformPoint(new UnityEngine.Vector3(raycaster * wpObj.transform.position.x, this.transform.position.y, wpObj.transform.position.z));
        // A hit on a kart switches avoidance on and sets raycaster to minus a third of the hit's
        // world x; a hit on anything else leaves the flag as it was, and no hit clears it.
        if (UnityEngine.Physics.SphereCast(this.transform.position, retardnessOffset, this.transform.forward, out sphereHit, retardnessOffset) && sphereHit.transform != this.transform) { if (sphereHit.collider.tag == "Player" || sphereHit.collider.tag == "Opponent") {
            alternativeWaypointer = true;
            raycaster = -sphereHit.point.x / 3;
        } } else alternativeWaypointer = false;
        // The first formula gives x over distance, the sine of the angle in -1 to 1; the other
        // gives atan2 times deltaTime * 100, so a target 45 degrees right at 60 frames per second
        // gives 0.785 * 1.67, about 1.31.
        if (retarded) inputSteer = localTarget.x / localTarget.magnitude; else inputSteer = UnityEngine.Mathf.Atan2(localTarget.x, localTarget.z) * (UnityEngine.Time.deltaTime * 100);
        // With a near-straight heading (|steer| below 0.5) and no kart ahead, torque is the
        // forward share minus the steer, 1 when the target is dead ahead; otherwise it creeps at
        // 0.2, or -0.3 when isReversing is set.
        if (!alternativeWaypointer) if (!(UnityEngine.Mathf.Abs(inputSteer) >= 0.5f)) inputTorque = localTarget.z / localTarget.magnitude - UnityEngine.Mathf.Abs(inputSteer); else if (!isReversing) inputTorque = 0.2f; else inputTorque = -0.3f; else if (!isReversing) inputTorque = 0.2f; else inputTorque = -0.3f;
        debugPos.transform.position = localTarget;
    }
    /// <summary>
    /// Replaces any held item; Update launches it on the next frame because both flags are now set.
    /// </summary>
    public virtual void AddWeapon(string whatYouHave) {
        hasItem = true;
        canUseWeapon = true;
        myWeapon = whatYouHave;
    }
    /// <summary>
    /// The timer is reset first so Update does not call this again next frame; Receive picks one of
    /// the seven listed names at random, and an enum value with no branch only resets the timer.
    /// </summary>
    public virtual void UseSpecial() {
        string[] randomSpecials = new string[] { "Dash", "BigNitro", "Dropbox", "Windy", "CubeTires", "BigStickyCake", "TripleMissile" };
        progressX = 0;
        usablePowerUp = false;
        if (rechargeablePowerUp == MainPowerUp.Dash) StartCoroutine_Auto(LaunchesRechargeable("Dash"));
        if (rechargeablePowerUp == MainPowerUp.BigNitro) StartCoroutine_Auto(LaunchesRechargeable("BigNitro"));
        if (rechargeablePowerUp == MainPowerUp.Receive) StartCoroutine_Auto(LaunchesRechargeable(randomSpecials[UnityEngine.Random.Range(0, randomSpecials.Length)]));
        if (rechargeablePowerUp == MainPowerUp.Dropbox) StartCoroutine_Auto(LaunchesRechargeable("Dropbox"));
        if (rechargeablePowerUp == MainPowerUp.WindyFX) StartCoroutine_Auto(LaunchesRechargeable("Windy"));
        if (rechargeablePowerUp == MainPowerUp.CubeTires) StartCoroutine_Auto(LaunchesRechargeable("CubeTires"));
        if (rechargeablePowerUp == MainPowerUp.BigStickyCake) StartCoroutine_Auto(LaunchesRechargeable("BigStickyCake"));
        if (rechargeablePowerUp == MainPowerUp.TripleMissile) StartCoroutine_Auto(LaunchesRechargeable("TripleMissile"));
        if (rechargeablePowerUp == MainPowerUp.Lag) StartCoroutine_Auto(LaunchesRechargeable("Lag"));
        if (rechargeablePowerUp == MainPowerUp.Fogging) StartCoroutine_Auto(LaunchesRechargeable("Fogging"));
        if (rechargeablePowerUp == MainPowerUp.Blizzard) StartCoroutine_Auto(LaunchesRechargeable("Blizzard"));
        // The enum value Mouse maps to the string "Mause", which is the branch name
        // LaunchesRechargeable checks.
        if (rechargeablePowerUp == MainPowerUp.Mouse) StartCoroutine_Auto(LaunchesRechargeable("Mause"));
        if (rechargeablePowerUp == MainPowerUp.Nails) StartCoroutine_Auto(LaunchesRechargeable("Nails"));
        if (rechargeablePowerUp == MainPowerUp.Blindness) StartCoroutine_Auto(LaunchesRechargeable("Blind"));
        if (rechargeablePowerUp == MainPowerUp.PowerInverse) StartCoroutine_Auto(LaunchesRechargeable("PowerInverse"));
        if (rechargeablePowerUp == MainPowerUp.Cannon) StartCoroutine_Auto(LaunchesRechargeable("Cannon"));
        if (rechargeablePowerUp == MainPowerUp.EpicDash) StartCoroutine_Auto(LaunchesRechargeable("EpicDash"));
    }
    /// <summary>
    /// Each call matches one type string; most branches spawn gm.rechargeablePrefab entries 0 to 10
    /// around the kart, and the branches that freeze or change opponents wait inside the coroutine
    /// before undoing it.
    /// </summary>
    public virtual IEnumerator LaunchesRechargeable(string type) {
        UnityEngine.Vector3 forwardDirection = this.transform.TransformDirection(this.transform.forward);
        // Dash, Windy and EpicDash add 10, 8 and 30 frames of nitro fuel, which Update turns into
        // a burst.
        if (type == "Dash") StartCoroutine_Auto(UseWeaponNos(10));
        if (type == "BigNitro") {
            UnityEngine.GameObject bigNitro = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[0], this.transform.position + -this.transform.forward * 20 + this.transform.up * 5, this.transform.rotation);
            bigNitro.name = "Nitro";
        }
        if (type == "Dropbox") UnityEngine.Object.Instantiate(gm.rechargeablePrefab[1], this.transform.position + -this.transform.forward * 10 + UnityEngine.Vector3.up * 10, this.transform.rotation);
        // Windy freezes every opponent through OpponentHitController for five seconds, then
        // releases them.
        if (type == "Windy") {
            UnityEngine.AudioSource.PlayClipAtPoint(sfx[5], this.transform.position);
            StartCoroutine_Auto(UseWeaponNos(8));
            OpponentHitController(false);
            yield return new UnityEngine.WaitForSeconds(5);
            OpponentHitController(true);
        }
        // For each opponent and each wheel index, a cube is spawned at that kart's wheel renderer
        // and parented to its wheel collider's transform, after which opponents are frozen for
        // five seconds.
        if (type == "CubeTires") {
            int cx = 0;
            while (cx < otherPlayer.length) {
                int ct = 0;
                while (Boo.Lang.Runtime.RuntimeServices.ToBool(Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_LessThan", ct, UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(otherPlayer[cx], "wheels"), "length")))) {
                    UnityEngine.GameObject cubeTire = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[2], (UnityEngine.Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(Boo.Lang.Runtime.RuntimeServices.GetSlice(otherPlayer[cx], "wheelRenderers", new object[] { ct }), "position"), UnityEngine.Quaternion.identity);
                    UnityEngine.Transform cubeTransform = cubeTire.transform;
                    object wheelTransform = UnityScript.Lang.UnityRuntimeServices.GetProperty(Boo.Lang.Runtime.RuntimeServices.GetSlice(otherPlayer[cx], "wheels", new object[] { ct }), "transform");
                    if (!(wheelTransform is UnityEngine.Transform)) wheelTransform = Boo.Lang.Runtime.RuntimeServices.Coerce(wheelTransform, typeof(UnityEngine.Transform));
                    cubeTransform.parent = (UnityEngine.Transform)wheelTransform;
                    ct++;
                }
                cx++;
            }
            UnityEngine.AudioSource.PlayClipAtPoint(sfx[8], this.transform.position);
            OpponentHitController(false);
            yield return new UnityEngine.WaitForSeconds(5);
            OpponentHitController(true);
        }
        if (type == "BigStickyCake") UnityEngine.Object.Instantiate(gm.rechargeablePrefab[3], this.transform.position + this.transform.up * 10 + -this.transform.forward * 15, this.transform.rotation);
        if (type == "TripleMissile") {
            hitFXAudioObject.PlayOneShot(sfx[4]);
            // Three missiles 15 units ahead, spread 10 units left, centre and right; the names
            // given to spawned objects match strings that GotHitBy accepts.
            int[] missileOffsets = new int[] { -10, 0, 10 };
            for (int i = 0; i < 3; i++) {
                UnityEngine.GameObject missile = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[4], this.transform.position + this.transform.forward * 15 + this.transform.right * missileOffsets[i], this.transform.rotation);
                missile.gameObject.name = "NK_Nuke";
            }
        }
        if (type == "Lag") StartCoroutine_Auto(LagOtherPeople());
        // Each opponent gets a fog object at its position and rotation, parented to its transform
        // so it follows; Blizzard below spawns at the same pose but does not parent.
        if (type == "Fogging") {
            System.Collections.IEnumerator fogEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
            while (fogEnumerator.MoveNext()) {
                object opponent = fogEnumerator.Current;
                UnityEngine.GameObject fog = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[5], (UnityEngine.Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(opponent, "transform"), "position"), (UnityEngine.Quaternion)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(opponent, "transform"), "rotation"));
                UnityScript.Lang.UnityRuntimeServices.Update(fogEnumerator, opponent);
                UnityEngine.Transform fogTransform = fog.transform;
                object targetTransform = UnityScript.Lang.UnityRuntimeServices.GetProperty(opponent, "transform");
                if (!(targetTransform is UnityEngine.Transform)) targetTransform = Boo.Lang.Runtime.RuntimeServices.Coerce(targetTransform, typeof(UnityEngine.Transform));
                fogTransform.parent = (UnityEngine.Transform)targetTransform;
                UnityScript.Lang.UnityRuntimeServices.Update(fogEnumerator, opponent);
            }
        }
        if (type == "Blizzard") {
            System.Collections.IEnumerator blizzardEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
            while (blizzardEnumerator.MoveNext()) {
                object opponent = blizzardEnumerator.Current;
                UnityEngine.Object.Instantiate(gm.rechargeablePrefab[6], (UnityEngine.Vector3)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(opponent, "transform"), "position"), (UnityEngine.Quaternion)UnityScript.Lang.UnityRuntimeServices.GetProperty(UnityScript.Lang.UnityRuntimeServices.GetProperty(opponent, "transform"), "rotation"));
                UnityScript.Lang.UnityRuntimeServices.Update(blizzardEnumerator, opponent);
            }
        }
        // Six rounds, each dropping a mine about 30 units behind with up to 40 units of x and z
        // scatter and a mouse with up to 30 units of x scatter; x and z come from separate random
        // samples.
        if (type == "Mause") {
            int i = 0;
            while (i < 6) {
                UnityEngine.GameObject mine = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[7], this.transform.position + -this.transform.forward * 30 + new UnityEngine.Vector3(UnityEngine.Random.insideUnitSphere.x * 40, 0, UnityEngine.Random.insideUnitSphere.z * 40), this.transform.rotation);
                mine.gameObject.name = "Mines";
                UnityEngine.GameObject mouse = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[8], this.transform.position + -this.transform.forward * 30 + new UnityEngine.Vector3(UnityEngine.Random.insideUnitCircle.x * 30, 0, 0), this.transform.rotation);
                mouse.gameObject.name = "mau5";
                i++;
            }
        }
        // Twenty needles about 50 units behind with the same 40 unit scatter.
        if (type == "Nails") {
            for (int i = 0; i < 20; i++) {
                UnityEngine.GameObject needle = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[9], this.transform.position + -this.transform.forward * 50 + new UnityEngine.Vector3(UnityEngine.Random.insideUnitSphere.x * 40, 0, UnityEngine.Random.insideUnitSphere.z * 40), this.transform.rotation);
                needle.gameObject.name = "Needles";
            }
        }
        if (type == "Blind") {
            UnityEngine.AudioSource.PlayClipAtPoint(sfx[7], this.transform.position);
            dt.FadeMeUp(10);
        }
        // Sets inverseMode on every opponent for ten seconds, so their steering is flipped, then
        // clears it.
        if (type == "PowerInverse") {
            UnityEngine.AudioSource.PlayClipAtPoint(sfx[9], this.transform.position);
            System.Collections.IEnumerator inverseOnEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
            while (inverseOnEnumerator.MoveNext()) {
                object opponent = inverseOnEnumerator.Current;
                Boo.Lang.Runtime.RuntimeServices.SetProperty(opponent, "inverseMode", true);
                UnityScript.Lang.UnityRuntimeServices.Update(inverseOnEnumerator, opponent);
            }
            yield return new UnityEngine.WaitForSeconds(10);
            System.Collections.IEnumerator inverseOffEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
            while (inverseOffEnumerator.MoveNext()) {
                object opponent = inverseOffEnumerator.Current;
                Boo.Lang.Runtime.RuntimeServices.SetProperty(opponent, "inverseMode", false);
                UnityScript.Lang.UnityRuntimeServices.Update(inverseOffEnumerator, opponent);
            }
        }
        // The ball is spawned 15 units behind the kart and named "BigBomb".
        if (type == "Cannon") {
            hitFXAudioObject.PlayOneShot(sfx[3]);
            UnityEngine.GameObject cannonBall = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.rechargeablePrefab[10], this.transform.position + -this.transform.forward * 15, this.transform.rotation);
            cannonBall.gameObject.name = "BigBomb";
        }
        if (type == "EpicDash") StartCoroutine_Auto(UseWeaponNos(30));
    }
    /// <summary>
    /// Spawns the held weapon; weaponId comes from the myWeapon field, which equals what at both
    /// call sites, and from battery before it is clamped, so a battery of 12 picks the weaker
    /// prefab but runs the stronger branch.
    /// </summary>
    public virtual IEnumerator UseWeapon(string what) {
        UnityEngine.Vector3 dropPos = this.transform.position + -this.transform.forward * 20;
        UnityEngine.Vector3 dirDirX = this.transform.forward;
        UnityEngine.Vector3 firingPos = this.transform.position + -this.transform.forward * 15;
        int weaponId = WeaponIDReturner(myWeapon, battery);
        UnityEngine.RaycastHit groundHit;
        UnityEngine.Vector3 afterCarPoint = this.transform.TransformPoint(UnityEngine.Vector3.down * 2.5f);
        UnityEngine.Quaternion fixRot = this.transform.rotation;
        // When wheel 0 is off the ground, ground drops use the ground point straight below and
        // align to its normal; otherwise they use a point 2.5 units below the kart in local space
        // and the kart's rotation.
        if (UnityEngine.Physics.Raycast(this.transform.position, UnityEngine.Vector3.down, out groundHit) && !wheels[0].isGrounded) {
            afterCarPoint = groundHit.point;
            fixRot = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, groundHit.normal);
        }
        // Cleared before the first yield so Update cannot start this coroutine a second time for
        // the same pickup.
        hasItem = false;
        canUseWeapon = false;
        if (battery < 10) {
            // Pulls a negative battery back to 0 in the weaker branch; the stronger branch below
            // caps it at 10.
            if (battery < 0) battery = 0;
            if (what == "TNT") {
                UnityEngine.GameObject tnt = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], dropPos, this.transform.rotation);
                tnt.name = "TNT";
            }
            if (what == "NOS") StartCoroutine_Auto(UseWeaponNos(3));
            if (what == "Bomb") {
                // The bomb is turned to face back along the kart's yaw and pushed along world
                // back.
                UnityEngine.GameObject bomb = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], dropPos, UnityEngine.Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0));
                bomb.rigidbody.AddForce(UnityEngine.Vector3.back * 10);
                bomb.name = "Bomb";
                hitFXAudioObject.PlayOneShot(sfx[3]);
            }
            if (what == "Cooldown") {
                UnityEngine.GameObject nuke = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], this.transform.position + this.transform.forward * 25, this.transform.rotation);
                nuke.gameObject.name = "NK_Nuke";
            }
            if (what == "Ice") {
                UnityEngine.GameObject ice = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], dropPos, this.transform.rotation);
                ice.name = "Ice";
            }
            if (what == "Fire") {
                UnityEngine.GameObject fire = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], this.transform.position + this.transform.forward * 30, this.transform.rotation);
                fire.name = "Fire";
                fire.rigidbody.AddForce(dirDirX * 10);
                hitFXAudioObject.PlayOneShot(sfx[4]);
            }
            // Freezes opponents by making their bodies kinematic and braking them, sets their
            // glitch flicker for three seconds, then clears both.
            if (what == "Glitch") {
                UnityEngine.AudioSource.PlayClipAtPoint(sfx[6], this.transform.position);
                OpponentHitControllerLite(false);
                System.Collections.IEnumerator glitchOnEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
                while (glitchOnEnumerator.MoveNext()) {
                    object opponent = glitchOnEnumerator.Current;
                    UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "GlitchMe", new object[] { true }, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Update(glitchOnEnumerator, opponent);
                }
                yield return new UnityEngine.WaitForSeconds(3f);
                System.Collections.IEnumerator glitchOffEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
                while (glitchOffEnumerator.MoveNext()) {
                    object opponent = glitchOffEnumerator.Current;
                    UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "GlitchMe", new object[] { false }, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Update(glitchOffEnumerator, opponent);
                }
                OpponentHitControllerLite(true);
            }
            if (what == "Oil") UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], afterCarPoint + -this.transform.forward * 30, fixRot);
            if (what == "FryingPan") UnityEngine.GameObject.Instantiate(gm.weaponPrefab[weaponId], this.transform.position + this.transform.forward * 40, this.transform.rotation);
            if (what == "Glue") UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], afterCarPoint + -this.transform.forward * 30, fixRot);
        } else {
            // Stronger forms: TNT is renamed "Nitro", NOS adds 7 fuel, bombs spawn 4 units higher,
            // and drops land 40 instead of 30 units behind.
            if (battery > 10) battery = 10;
            if (what == "TNT") {
                UnityEngine.GameObject tnt = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], dropPos, this.transform.rotation);
                tnt.gameObject.name = "Nitro";
            }
            if (what == "NOS") StartCoroutine_Auto(UseWeaponNos(7));
            if (what == "Bomb") {
                UnityEngine.GameObject bomb = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], dropPos + this.transform.up * 4, UnityEngine.Quaternion.Euler(0, transform.rotation.eulerAngles.y + 180, 0));
                bomb.rigidbody.AddForce(UnityEngine.Vector3.back * 10);
                bomb.name = "BigBomb";
                hitFXAudioObject.PlayOneShot(sfx[3]);
            }
            if (what == "Cooldown") {
                UnityEngine.GameObject nuke = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], this.transform.position + this.transform.forward * 25, this.transform.rotation);
                // Stronger Cooldown and fire objects also get ChasingYou called with gm and false
                // on their OnColliderDamage.
                nuke.gameObject.name = "NK_Nuke";
                ((OnColliderDamage)(nuke.GetComponent(typeof(OnColliderDamage)))).ChasingYou(gm, false);
            }
            if (what == "Ice") {
                UnityEngine.GameObject ice = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], firingPos, this.transform.rotation);
                ice.name = "IceWall";
            }
            if (what == "Fire") {
                // Four fires 30 units ahead, right, left and behind, each nudged sideways: the
                // front one 10 left, right and left 5 toward the centre, the back one 10 right;
                // all share the kart's yaw and are scaled 5x.
                UnityEngine.Vector3[] vec3pos = new UnityEngine.Vector3[4];
                vec3pos[0] = (this.transform.forward * 30);
                vec3pos[1] = (this.transform.right * 30);
                vec3pos[2] = (-this.transform.right * 30);
                vec3pos[3] = (-this.transform.forward * 30);
                vec3pos[0] = vec3pos[0] + this.transform.right * -10;
                vec3pos[1] = vec3pos[1] + this.transform.right * -5;
                vec3pos[2] = vec3pos[2] + this.transform.right * 5;
                vec3pos[3] = vec3pos[3] + this.transform.right * 10;
                UnityEngine.Vector3[] vec3pos2;
                vec3pos2 = new UnityEngine.Vector3[] { new UnityEngine.Vector3(0, this.transform.rotation.eulerAngles.y + 0, 0), new UnityEngine.Vector3(0, this.transform.rotation.eulerAngles.y + 0, 0), new UnityEngine.Vector3(0, this.transform.rotation.eulerAngles.y + 0, 0), new UnityEngine.Vector3(0, this.transform.rotation.eulerAngles.y + 0, 0) };
                int gdf = 0;
                while (gdf < vec3pos.Length) {
                    UnityEngine.GameObject bigFire = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], this.transform.position + vec3pos[gdf], UnityEngine.Quaternion.Euler(vec3pos2[gdf]));
                    bigFire.name = "BigFire";
                    bigFire.transform.localScale = new UnityEngine.Vector3(5, 5, 5);
                    ((OnColliderDamage)(bigFire.GetComponent(typeof(OnColliderDamage)))).isMissile = true;
                    ((OnColliderDamage)(bigFire.GetComponent(typeof(OnColliderDamage)))).ChasingYou(gm, false);
                    gdf++;
                }
                hitFXAudioObject.PlayOneShot(sfx[4]);
            }
            // Same freeze and flicker as the weaker Glitch but for six seconds, and GlitchLite
            // does it for half a second.
            if (what == "Glitch") {
                UnityEngine.AudioSource.PlayClipAtPoint(sfx[6], this.transform.position);
                OpponentHitControllerLite(false);
                System.Collections.IEnumerator glitchOnEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
                while (glitchOnEnumerator.MoveNext()) {
                    object opponent = glitchOnEnumerator.Current;
                    UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "GlitchMe", new object[] { true }, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Update(glitchOnEnumerator, opponent);
                }
                yield return new UnityEngine.WaitForSeconds(6f);
                System.Collections.IEnumerator glitchOffEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
                while (glitchOffEnumerator.MoveNext()) {
                    object opponent = glitchOffEnumerator.Current;
                    UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "GlitchMe", new object[] { false }, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Update(glitchOffEnumerator, opponent);
                }
                OpponentHitControllerLite(true);
            }
            if (what == "GlitchLite") {
                UnityEngine.AudioSource.PlayClipAtPoint(sfx[6], this.transform.position);
                OpponentHitControllerLite(false);
                System.Collections.IEnumerator glitchOnEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
                while (glitchOnEnumerator.MoveNext()) {
                    object opponent = glitchOnEnumerator.Current;
                    UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "GlitchMe", new object[] { true }, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Update(glitchOnEnumerator, opponent);
                }
                yield return new UnityEngine.WaitForSeconds(0.5f);
                System.Collections.IEnumerator glitchOffEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
                while (glitchOffEnumerator.MoveNext()) {
                    object opponent = glitchOffEnumerator.Current;
                    UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "GlitchMe", new object[] { false }, typeof(UnityEngine.MonoBehaviour));
                    UnityScript.Lang.UnityRuntimeServices.Update(glitchOffEnumerator, opponent);
                }
                OpponentHitControllerLite(true);
            }
            if (what == "Oil") UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], afterCarPoint + -this.transform.forward * 40, fixRot);
            if (what == "FryingPan") {
                UnityEngine.GameObject pan = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], this.transform.position + this.transform.forward * 40, this.transform.rotation);
            }
            if (what == "Glue") UnityEngine.Object.Instantiate(gm.weaponPrefab[weaponId], afterCarPoint + -this.transform.forward * 40, fixRot);
        }
    }
    /// <summary>
    /// Any listed name, or "BigFire", "NK_Nuke" or "Fire" followed by the player's object name,
    /// runs the TNT hit sequence and a three second EatMyBattery; plyr must be set by Start, and
    /// other names are ignored.
    /// </summary>
    public virtual void GotHitBy(string what) {
        if (what == "TNT" || what == "Nitro" || what == "Bomb" || what == "BigBomb" || what == "Fire" || what == "BigFire" || what == "NK_Nuke" || what == "Mines" || what == "Needles" || what == "mau5" || what == Boo.Lang.Runtime.RuntimeServices.op_Addition("BigFire", this.plyr.gameObject.name) || what == Boo.Lang.Runtime.RuntimeServices.op_Addition("NK_Nuke", this.plyr.gameObject.name) || what == Boo.Lang.Runtime.RuntimeServices.op_Addition("Fire", this.plyr.gameObject.name)) {
            this.rigidbody.isKinematic = true;
            respawnable = false;
            gotHit = true;
            // A second hit while airborne takes this raised position as the new origin.
            originPosition = this.transform.position;
            StartCoroutine_Auto(EatMyBattery(3f));
            StartCoroutine_Auto(AdjustHitDirection("TNT"));
        }
    }
    /// <summary>
    /// Builds a helper object with an AudioSource at originPosition, then over four one-second
    /// steps sets hitDirection to 100, 50, 25 and 10 units above the origin with random spins,
    /// which Update follows by lerping.
    /// </summary>
    public virtual IEnumerator AdjustHitDirection(string likeWhat) {
        UnityEngine.GameObject hitSpot = new UnityEngine.GameObject("nHi-Liter");
        UnityEngine.Vector3 curEuler;
        UnityEngine.Quaternion eulerRot;
        if (!hitSpot.audio) {
            hitSpot.AddComponent(typeof(UnityEngine.AudioSource));
            hitSpot.audio.minDistance = 10;
            hitSpot.transform.rotation = currentRotation;
            hitSpot.transform.position = originPosition;
        }
        if (likeWhat == "TNT") {
            hitDirection = originPosition + UnityEngine.Vector3.up * 100;
            this.transform.rotation = UnityEngine.Random.rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new UnityEngine.WaitForSeconds(1);
            hitDirection = originPosition + UnityEngine.Vector3.up * 50;
            this.transform.rotation = UnityEngine.Random.rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new UnityEngine.WaitForSeconds(1);
            hitDirection = originPosition + UnityEngine.Vector3.up * 25;
            this.transform.rotation = UnityEngine.Random.rotation;
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new UnityEngine.WaitForSeconds(1);
            // The last raised step puts back the euler angles of the rotation captured in Start.
            hitDirection = originPosition + UnityEngine.Vector3.up * 10;
            {
                curEuler = currentRotation.eulerAngles;
                eulerRot = this.transform.rotation;
                eulerRot.eulerAngles = curEuler;
                this.transform.rotation = eulerRot;
            }
			hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            yield return new UnityEngine.WaitForSeconds(1);
            hitSpot.audio.PlayOneShot(hitFX[UnityEngine.Random.Range(0, hitFX.Length)]);
            // After the fourth second the kart is handed back to physics, shown and made
            // respawnable, and the helper object is destroyed.
            hitDirection = originPosition;
            gotHit = false;
            {
                this.rigidbody.isKinematic = false;
                bodyMesh.renderer.enabled = true;
                respawnable = true;
            }
			UnityEngine.Object.Destroy(hitSpot);
        }
    }
    /// <summary>
    /// Removes the TNT's rigidbody and collider so it rides on this kart tntOffset units up, and
    /// keeps it in tntObj for passing on at the next kart collision.
    /// </summary>
    public virtual void PlantTNT(UnityEngine.GameObject tnt) {
        tntObj = tnt;
        UnityEngine.Object.Destroy(tnt.rigidbody);
        UnityEngine.Object.Destroy(tnt.collider);
        tnt.transform.parent = this.transform;
        tnt.transform.position = this.transform.position + this.transform.up * tntOffset;
    }
    /// <summary>
    /// Sets 5000 brake torque on every wheel, or 0 to release, and always resets engine pitch and
    /// the animator's speed and direction.
    /// </summary>
    public virtual void ParkBrake(bool brake) {
        this.audio.pitch = 0.2f;
        anim.SetFloat("Speed", 0);
        anim.SetFloat("Direction", 0);
        int wheelIndex = 0;
        UnityEngine.WheelCollider[] wheelArray = wheels;
        for (int wheelCount = wheelArray.Length; wheelIndex < wheelCount; wheelIndex++) if (brake) wheelArray[wheelIndex].brakeTorque = 5000; else wheelArray[wheelIndex].brakeTorque = 0;
    }
    /// <summary>
    /// Turning the glitch off restores the shader at once, since Update stops alternating it.
    /// </summary>
    public virtual void GlitchMe(bool gl) {
        glitching = gl;
        if (!gl) bodyMesh.material.shader = awakeShader;
    }
    /// <summary>
    /// Lighter brake of 1000 that leaves pitch and animation alone.
    /// </summary>
    public virtual void ParkBrakeLite(bool brake) {
        int wheelIndex = 0;
        UnityEngine.WheelCollider[] wheelArray = wheels;
        for (int wheelCount = wheelArray.Length; wheelIndex < wheelCount; wheelIndex++) if (brake) wheelArray[wheelIndex].brakeTorque = 1000; else wheelArray[wheelIndex].brakeTorque = 0;
    }
    /// <summary>
    /// Returns the prefab index in gm.weaponPrefab: each weapon has a pair, even for battery below
    /// or above 10 and odd for exactly 10, so ("Fire", 10) gives 11 and ("Fire", 9) gives 10;
    /// unlisted names such as "GlitchLite" give 0.
    /// </summary>
    public static int WeaponIDReturner(string whatYouHave, int btr) {
        if (btr == 10) {
            if (whatYouHave == "TNT") return 1;
            if (whatYouHave == "NOS") return 3;
            if (whatYouHave == "Cooldown") return 5;
            if (whatYouHave == "Bomb") return 7;
            if (whatYouHave == "Ice") return 9;
            if (whatYouHave == "Fire") return 11;
            if (whatYouHave == "Glitch") return 13;
            if (whatYouHave == "Oil") return 15;
            if (whatYouHave == "FryingPan") return 17;
            if (whatYouHave == "Glue") return 19;
        } else {
            if (whatYouHave == "TNT") return 0;
            if (whatYouHave == "NOS") return 2;
            if (whatYouHave == "Cooldown") return 4;
            if (whatYouHave == "Bomb") return 6;
            if (whatYouHave == "Ice") return 8;
            if (whatYouHave == "Fire") return 10;
            if (whatYouHave == "Glitch") return 12;
            if (whatYouHave == "Oil") return 14;
            if (whatYouHave == "FryingPan") return 16;
            if (whatYouHave == "Glue") return 18;
        }
        return 0;
    }
    /// <summary>
    /// Brakes or releases every opponent and sets its enabled flag, so disabled karts stop running
    /// Update and applying torque; disabling also calls EatMyBattery with 5 on each.
    /// </summary>
    public virtual void OpponentHitController(bool enable) {
        object opponent;
        System.Collections.IEnumerator opponentEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
        while (opponentEnumerator.MoveNext()) {
            opponent = opponentEnumerator.Current;
            UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "ParkBrake", new object[] { !enable }, typeof(UnityEngine.MonoBehaviour));
            UnityScript.Lang.UnityRuntimeServices.Update(opponentEnumerator, opponent);
            Boo.Lang.Runtime.RuntimeServices.SetProperty(opponent, "enabled", enable);
            UnityScript.Lang.UnityRuntimeServices.Update(opponentEnumerator, opponent);
            if (!enable) {
                UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "EatMyBattery", new object[] { 5f }, typeof(UnityEngine.MonoBehaviour));
                UnityScript.Lang.UnityRuntimeServices.Update(opponentEnumerator, opponent);
            }
        }
    }
    /// <summary>
    /// Like OpponentHitController but makes opponents' bodies kinematic instead of disabling them;
    /// PropagateValueTypeChanges writes the changed rigidbody value back through the dynamic member
    /// access.
    /// </summary>
    public virtual void OpponentHitControllerLite(bool enable) {
        object opponent;
        System.Collections.IEnumerator opponentEnumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(otherPlayer);
        while (opponentEnumerator.MoveNext()) {
            opponent = opponentEnumerator.Current;
            UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "ParkBrake", new object[] { !enable }, typeof(UnityEngine.MonoBehaviour));
            UnityScript.Lang.UnityRuntimeServices.Update(opponentEnumerator, opponent);
            bool kinematic = !enable;
            object opponentBody = UnityScript.Lang.UnityRuntimeServices.GetProperty(opponent, "rigidbody");
            Boo.Lang.Runtime.RuntimeServices.SetProperty(opponentBody, "isKinematic", kinematic);
            UnityScript.Lang.UnityRuntimeServices.PropagateValueTypeChanges(new UnityScript.Lang.UnityRuntimeServices.ValueTypeChange[] { new UnityScript.Lang.UnityRuntimeServices.MemberValueTypeChange(opponent, "rigidbody", opponentBody) });
            UnityScript.Lang.UnityRuntimeServices.Update(opponentEnumerator, opponent);
            if (!enable) {
                UnityScript.Lang.UnityRuntimeServices.Invoke(opponent, "EatMyBattery", new object[] { 5f }, typeof(UnityEngine.MonoBehaviour));
                UnityScript.Lang.UnityRuntimeServices.Update(opponentEnumerator, opponent);
            }
        }
    }
    /// <summary>
    /// Freezes and releases opponents three times with random waits; with Random.Range on floats
    /// each wait lies between its two bounds, so the whole effect lasts 8 to 17 seconds.
    /// </summary>
    public virtual IEnumerator LagOtherPeople() {
        hitFXAudioObject.PlayOneShot(sfx[6]);
        OpponentHitController(false);
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(2f, 3f));
        OpponentHitController(true);
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(1f, 2f));
        OpponentHitController(false);
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        OpponentHitController(true);
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(2f, 4f));
        OpponentHitController(false);
        yield return new UnityEngine.WaitForSeconds(UnityEngine.Random.Range(1f, 4f));
        OpponentHitController(true);
    }
    /// <summary>
    /// True from AddWeapon until UseWeapon starts.
    /// </summary>
    public virtual bool HasWeapon() {
        return hasItem;
    }
    /// <summary>
    /// Adds nitro fuel; if no burst is running, Update starts one next frame, otherwise the current
    /// burst lasts longer.
    /// </summary>
    public virtual IEnumerator UseWeaponNos(int howMuch) {
        nos += howMuch;
        yield return new UnityEngine.WaitForSeconds(0.1f);
    }
    /// <summary>
    /// Plays a lose line and the "Lose" animation, takes 1 to 4 battery from non-boss karts (the
    /// integer range excludes 5), floors it at 0, and after the duration re-enables the kart and
    /// releases its brakes; 3 minus 4 gives -1, which becomes 0.
    /// </summary>
    public virtual IEnumerator EatMyBattery(float duration) {
        TalkNow(false);
        anim.SetBool("Lose", true);
        if (!isBoss) battery -= UnityEngine.Random.Range(1, 5);
        if (battery < 0) battery = 0;
        yield return new UnityEngine.WaitForSeconds(duration);
        this.enabled = true;
        ParkBrake(false);
        anim.SetBool("Lose", false);
    }
    /// <summary>
    /// Plays a random taunt or lose clip only when the shared radio is silent and the chosen array
    /// is not empty, so one kart never cuts off another's line.
    /// </summary>
    public virtual void TalkNow(bool isTaunt) {
        if (isTaunt) {
            if (!radioSource.isPlaying && tauntSFX.Length > 0) {
                radioSource.clip = tauntSFX[UnityEngine.Random.Range(0, tauntSFX.Length)];
                radioSource.Play();
            }
        } else if (!radioSource.isPlaying && loseSFX.Length > 0) {
            radioSource.clip = loseSFX[UnityEngine.Random.Range(0, loseSFX.Length)];
            radioSource.Play();
        }
    }
    /// <summary>
    /// Caps maxSpeed at howMuch and empties nitro fuel for the given time, running EatMyBattery
    /// alongside, then restores maxSpeed to awakeMaxSpeed and nos to the amount saved at the start.
    /// </summary>
    public virtual IEnumerator SlowMeDown(float length, int howMuch) {
        int awakeNos = nos;
        maxSpeed = howMuch;
        StartCoroutine_Auto(EatMyBattery(length));
        nos = 0;
        yield return new UnityEngine.WaitForSeconds(length);
        maxSpeed = awakeMaxSpeed;
        nos = awakeNos;
    }
    /// <summary>
    /// Accumulates lateral speed fed in by Update while driftMode is on.
    /// </summary>
    public virtual void AddDriftScore(float val) {
        driftScore += val;
    }
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, tagging the kart's own
    /// object; Start tags the body mesh object separately.
    /// </summary>
    public virtual void Reset() {
        this.gameObject.tag = "Opponent";
    }
}
