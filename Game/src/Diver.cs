/*
 * Runs one dive of the player's diver and scores it, using Messenger events to move through
 * DiverState. DiveReady stores the performance and sets None. The start button sets Diving,
 * PerformanceReady launches the body, entering a trigger sets DiveOver, and after respawnTime the
 * state returns to NotReady with DiveCompleted broadcast. While diving, holding tuck or pike
 * applies pitch torque in FixedUpdate and adds up how far the up vector has turned. At water entry
 * that total, the entry angle, the tuck/pike mix and the jump strength become a DiveScore, while a
 * collision after the body has risen swaps in a ragdoll instead.
 */
using UnityEngine;

public class Diver : MonoBehaviour {
	bool diving, diveOver, mouseDriven;	
	float elapsedDiveOver;
	public DiverState state = DiverState.NotReady;
	public float respawnTime = 2f;
	public Transform waterPlane;
	public SpriteText divePower;
    public ParticleSystem splash;
	public Transform platform;

	/// <summary>
	/// Last up vector sampled in FixedUpdate; zero means no sample yet, and it is reset on
	/// DiveReady, on a crash and at water entry.
	/// </summary>
	Vector3 previousRotation = Vector3.zero;
	Vector3 totalRotation = Vector3.zero;
	float	rotationSpeed = 50f;
	float	twistSpeed = 25f;
	/// <summary>
	/// Degrees turned by the up vector during the dive, summed step by step so several full turns
	/// can add up past 180.
	/// </summary>
	float angle = 0f;
	float actualRotations = 0f;
	float diveAccuracy = 0f;
	float entryAngle = 0f;
	/// <summary>
	/// Fraction of maxPressTime the start button was held in advanced mode, and 1 otherwise; it
	/// scales the forward launch force and goes into the score.
	/// </summary>
	float jumpStrength = 1f;
	bool diveReady = false;
    DiveMananger.Performance performance;
	public Rigidbody rigid;
    Animation ani;
	public clsragdollify rd;

	public SpriteText altitude;

	bool inputReceived = false;
	
    public UIButton tuckButton;
    public UIButton pikeButton;
    public UIButton startDiveButton;

    bool buttonPressed = false;

    bool inTuck = false;
    bool inPike = false;
	
    float pikeTime = 0f;
    float tuckTime = 0f;
    float totalTrickTime = 0f;
	
    /// <summary>
    /// Set once the diver has climbed more than 0.3 units in total, and cleared at water entry and
    /// in CompleteDive; a collision only counts as a crash while it is set.
    /// </summary>
    bool collisionPrimed = false;
	float startingY = 0f;
	float distanceY = 0f;
	float lastTransformY = 0f;
	public float maxPressTime = 4f;
	float jumpPressTime = 0f;
	bool jumpPressed = false;

	bool feetFirstDive = false;
	bool positionChanged = false;

	bool advancedJump = false;
	string jumpPowerString = string.Empty;
	string metersString = string.Empty;
	
	/// <summary>
	/// Awake runs before any Start in the scene, so this listener is in place earlier than the ones
	/// added in Start.
	/// </summary>
	private void Awake() {
        Messenger.AddListener<bool>("AdvancedModeSet", OnAdvancedModeSet);
	}

	// Use this for initialization
	private void Start () {
		// The body stays kinematic, held in place, until OnPerformanceReady releases and launches
		// it.
		rigid = GetComponentInChildren<Rigidbody>();
		ani = GetComponentInChildren<Animation>();
		rigid.isKinematic = true;

		Messenger.AddListener<DiveMananger.Performance>("DiveReady", OnDiveReady);
		Messenger.AddListener("GameCompleted",OnGameComplete);
		Messenger.AddListener("GameStarted", OnGameStarted);
		Messenger.AddListener("PerformanceReady",OnPerformanceReady);

        tuckButton.AddInputDelegate(this.TuckDelegate);
        pikeButton.AddInputDelegate(this.PikeDelegate);
        startDiveButton.AddInputDelegate(this.StartDiveDelegate);
	}

	private void OnGameStarted() {
		this.jumpPowerString = Localisation.GetString("UI_JUMP_POWER");
		this.metersString = Localisation.GetString("UI_METERS");
	}

	// Update is called once per frame
	private void Update () {
		// Latch that fires once per dive when the diver drops to y 15 or lower, broadcasting the
		// feet-first or head-first position event; StartDive clears it.
		if(!positionChanged) {
			if(this.transform.position.y <= 15f && this.state == DiverState.Diving) {
				if(feetFirstDive) {
					Messenger.Broadcast("FeetFirstStarting");
				}
				else {
					Messenger.Broadcast("DivePositionStarting");
				}
				feetFirstDive = false;
				positionChanged = true;
			}
		}

		// In advanced mode strength ramps linearly while the button is held, e.g. maxPressTime 4
		// held for 1 s gives 0.25, shown as 25%, and it clamps at 100%; after release the last
		// value stays for the launch.
		if(jumpPressed) {
			if(this.advancedJump) {
				jumpPressTime += Time.deltaTime;
				if(jumpPressTime > maxPressTime) {
					jumpPressTime = maxPressTime;
				}
				jumpStrength = this.jumpPressTime / maxPressTime;
				divePower.Text = jumpPowerString + ": " + ((int)(jumpStrength * 100)) + "%";
			}
			else {
				this.divePower.Text = string.Empty;	
			}
		}

		// The label only updates above y 0, so it keeps the last positive reading once the diver
		// is below that.
		if(this.transform.position.y > 0f) {
			altitude.Text = ((int)this.transform.position.y) + " " + metersString;
		}

		// After water entry the body is frozen after 1 s, and CompleteDive runs once respawnTime
		// (2 s by default) has passed.
		if(state == DiverState.DiveOver) {
			elapsedDiveOver += Time.deltaTime;
			if(elapsedDiveOver > 1f) {
				rigid.isKinematic = true;
			}
			if(elapsedDiveOver >= respawnTime) {
				CompleteDive();
			}
		}
	}
	
	/// <summary>
	/// Called from the start button press; it clears the trick timers and the position latch so
	/// each dive is timed from zero.
	/// </summary>
	private void StartDive() {
		AdMobAndroidAdapter.Hide();
		state = DiverState.Diving;
		positionChanged = false;

		inTuck = false;
		inPike = false;
		tuckTime = 0f;
		pikeTime = 0f;
		totalTrickTime = 0f;

		Messenger.Broadcast("DiveStarted");
	}

	/// <summary>
	/// Launch force is 250 up plus divePower times jumpStrength forward, e.g. divePower 400 at
	/// strength 0.5 gives 200; outside advanced mode strength is forced to 1.
	/// </summary>
	private void OnPerformanceReady() {
		this.rigid.isKinematic = false;
		if(!advancedJump) {
			jumpStrength = 1f;
		}

		rigid.AddRelativeForce(new Vector3(0f, 250, performance.divePower * jumpStrength));
	}

	private void OnAdvancedModeSet(bool advancedMode) {
		this.advancedJump = advancedMode;
	}

	/// <summary>
	/// Resets per-dive tracking; inputReceived is not cleared here, only in OnGameComplete.
	/// </summary>
	private void CompleteDive() {
		elapsedDiveOver = 0f;
		collisionPrimed = false;
		distanceY = 0f;
		lastTransformY = 0f;
        jumpPressed = false;
		jumpPressTime = 0f;
		jumpStrength = 1f;
		state = DiverState.NotReady;
		Messenger.Broadcast("DiveCompleted");
	}
	private void FixedUpdate() {
		// Rises are summed only when lastTransformY is nonzero, and it is written only while
		// Diving; e.g. rises of 0.2 then 0.15 total 0.35 and prime collisions.
		if(this.transform.position.y > lastTransformY && lastTransformY != 0f) {
			distanceY += (this.transform.position.y - lastTransformY);
			if(distanceY > 0.3f) {
				collisionPrimed = true;
			}
		}

		switch(state) {
		case DiverState.Diving:
			// While a trick button is held, drag drops to 0.05 and torque about local x follows
			// rotationSpeed and the performance's rotateDirection sign; on release, drag rises to
			// 0.7 to slow the spin.
			if(buttonPressed) {
				this.rigid.angularDrag = 0.05f;
				inputReceived = true;

				if(inTuck) {
					tuckTime += Time.deltaTime;
				}
				if(inPike) {
					pikeTime += Time.deltaTime;
				}
				totalTrickTime += Time.deltaTime;
				
				rigid.AddRelativeTorque(new Vector3(this.rotationSpeed * Time.deltaTime * performance.rotateDirection, 0f, 0f));
			}
			else {
				this.rigid.angularDrag = 0.7f;
			}
			break;
		}

		// Rotation is only counted after the first trick press of the game.
		if(state == DiverState.Diving && inputReceived) {
			if(previousRotation == Vector3.zero) {
				angle = Vector3.Angle(Vector3.zero, this.transform.up);
			}
			else {
				angle += Vector3.Angle(previousRotation, this.transform.up);
			}
			previousRotation = this.transform.up;
		}

		if(state == DiverState.Diving) {
			lastTransformY = this.transform.position.y;
		}
	}

    /// <summary>
    /// Tuck and pike exclude each other: a press sets one flag and clears the other, and a tap,
    /// release, drag or release-off stops the torque.
    /// </summary>
    void TuckDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            this.buttonPressed = true;
            Messenger.Broadcast("TuckStarting");
			this.rotationSpeed = 70f;
			this.twistSpeed = 0f;
			this.inTuck = true;
			this.inPike = false;
        }

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            this.inTuck = false;
            this.buttonPressed = false;
            Messenger.Broadcast("TuckEnding");
        }
        
    }

    /// <summary>
    /// A press both starts the dive and begins the power ramp; a release stops the ramp and
    /// broadcasts PowerSet.
    /// </summary>
    void StartDiveDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            this.jumpPressed = true;
            this.StartDive();
        }
		
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
			this.jumpPressed = false;
			Messenger.Broadcast("PowerSet");
        }
    }

    void PikeDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            this.buttonPressed = true;
            Messenger.Broadcast("PikeStarting");
			this.rotationSpeed = 70f;
			this.twistSpeed = 0f;
			this.inPike = true;
			this.inTuck = false;
        }

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            this.buttonPressed = false;
			this.inPike = false;
            Messenger.Broadcast("PikeEnding");
        }
    }

    /// <summary>
    /// Sets rotationSpeed to 0, so holding twist applies no pitch torque.
    /// </summary>
    void TwistDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            this.buttonPressed = true;
            Messenger.Broadcast("TwistStarting");
			this.rotationSpeed = 0f;
			this.twistSpeed = 25f;
        }

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG ||
            ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            this.buttonPressed = false;
            Messenger.Broadcast("TwistEnding");
			this.twistSpeed = 0f;
		}
    }

    /// <summary>
    /// The stored performance supplies divePower, rotateDirection and targetRotations for the rest
    /// of the dive.
    /// </summary>
    private void OnDiveReady(DiveMananger.Performance p) {
        state = DiverState.None;
        performance = p;
		this.feetFirstDive = p.feetFirst;
		this.angle = 0f;
		this.previousRotation = Vector3.zero;
	}
	
	private void OnGameComplete() {
		state = DiverState.NotReady;
		this.inputReceived = false;
	}

	/// <summary>
	/// Crash: a ragdoll replaces the diver, the body is moved far below the scene, the ragdoll's
	/// Bip001 transform goes to listeners, and the hit sound scales with impact force.
	/// </summary>
	void OnCollisionEnter(Collision c) {
		if(collisionPrimed) {
			OnlineFeatures.UnlockAchievement("grp.hitrocks", 4);
			this.previousRotation = Vector3.zero;
			rd.metgoragdoll();
			this.transform.position = new Vector3(0f,-1000f,0f);
			Messenger.Broadcast<Transform>("DiveCrashed", rd.instantiatedRagDoll.FindChild("Bip001"));
			SoundPlayer.PlayHitSound(c.impactForceSum.magnitude);
			this.angle = 0f;
			this.previousRotation = Vector3.zero;
		}
	}
	/// <summary>
	/// The entry angle folds Euler x into its distance from 0, then takes 5 off as an absolute
	/// value; e.g. 350 gives 10, then 5, and 3 gives 2. The achievement needs a folded angle
	/// strictly between 4 and 6.
	/// </summary>
	void OnTriggerEnter(Collider c) {
		collisionPrimed = false;
        this.splash.transform.position = new Vector3(this.transform.position.x, this.waterPlane.position.y + 1f, this.transform.position.z);
        this.splash.Play();
		SoundPlayer.PlaySplashSound();
		
		if(this.transform.rotation.eulerAngles.x < 180f) {
			entryAngle = this.transform.rotation.eulerAngles.x;
		}
		else {
			entryAngle = 360f - this.transform.rotation.eulerAngles.x;
		}
		entryAngle -= 5f;
		if(entryAngle < 0f) {
			entryAngle = -entryAngle;
		}
		int rounded = (int)entryAngle;
		if(rounded == 0) {
			OnlineFeatures.UnlockAchievement("grp.perfectentry", 1);
		}

		state = DiverState.DiveOver;
		// Rotations are (angle - 90) / 360; e.g. 810 gives 2, which against a target of 2 gives
		// accuracy 0.
		angle = angle - 90;
		float actual = angle / 360f;
		diveAccuracy = Mathf.Abs(actual - performance.targetRotations);
		bool mixedJump = false;
		// The dive counts as mixed when pike and tuck each take more than 30% of total trick time.
		if(pikeTime / totalTrickTime > 0.3f  && tuckTime / totalTrickTime > 0.3f) {
			mixedJump = true;
		}

		DiveScore score = new DiveScore(diveAccuracy, entryAngle, mixedJump,jumpStrength);

		Messenger.Broadcast<DiveScore>("DiveScored", score);
		angle = 0f;
		previousRotation = Vector3.zero;
	}
	
	/// <summary>
	/// Result of one dive, as broadcast with DiveScored.
	/// </summary>
	public class DiveScore {
		public float diveAccuracy;
		public float entryAngle;
		public bool mixedJump;
		public float jumpPower;
		
		public DiveScore(float acc, float entryang, bool mixed, float power) {
			diveAccuracy = acc;
			entryAngle = entryang;
			mixedJump = mixed;
			jumpPower = power;
		}
	}
	
	public enum DiverState {
		None,
		Diving,
		DiveOver,
		NotReady
	}
}
