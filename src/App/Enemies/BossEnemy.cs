/*
 * Drives the boss through frame-stepped states whose handlers move position and velocity and chain
 * into one another. One loop starts in the drop state: the boss falls, presses for waitFrames,
 * jumps forward in get-up and then rests in wait. Slam glides it to height 30 over a target, then
 * it hovers and rejoins the drop. A charge runs straight along forward and then waits. The fall
 * state spends one hit point per entry and leads to a down-and-get-up recovery, or to idle at zero
 * points. ApplyTransforms picks the visible pose object and places the body and shadow from the
 * state, so it belongs after UpdateState each frame.
 */
using UnityEngine;

namespace App.Enemies{
/// <summary>
/// Boss enemy with many frame-driven states; ApplyTransforms picks which pose object is
/// visible from the current state.
/// </summary>
internal class BossEnemy : StateMachine {
	private const int PhaseEnter = 0;
	private const int PhaseUpdate = 1;
	public const int StateIdle = 0;
	public const int StateRise = 1;
	public const int StateCharge = 2;
	public const int StateFall = 3;
	public const int StateDown = 4;
	public const int StateSlam = 5;
	public const int StateHover = 6;
	public const int StateDrop = 7;
	public const int StatePress = 8;
	public const int StateLand = 9;
	public const int StateGetUp = 10;
	public const int StateWait = 11;
	public const int StateEnd = 12;
	private int frameCount;
	public Vector3 position;
	public Vector3 forward;
	public Vector3 velocity;
	public Vector3 offset;
	public Vector3 targetDirection;
	public Vector3 slamTarget;
	public Vector3 slamOrigin;
	/// <summary>
	/// Starts at maxHitPoints (8) and drops by one on each entry into StateFall.
	/// </summary>
	private int hitPoints;
	private int maxHitPoints = 8;
	private int lowHealthThreshold = 3;
	/// <summary>
	/// Set to 1 once hitPoints falls below lowHealthThreshold, and cleared only by SetupModels.
	/// With 8 and 3 this happens on the sixth hit, when hitPoints goes to 2.
	/// </summary>
	private int lowHealth;
	GameObject body;
	GameObject shadow;
	GameObject fire;
	/// <summary>
	/// Pose objects in the order ShowBossPart indexes them: 0 boss_tati, 1 boss_ido, 2 boss_dame, 3
	/// boss_down, 4 boss_atk, 5 boss_prs.
	/// </summary>
	GameObject[] parts = new GameObject[6];
	GameObject effect;
	public AudioSource attackSound;
	public AudioSource okiSound;
	public AudioSource prsSound;
	public AudioSource prsIdoSound;
	public AudioSource downSound;
	public float scale = 1.5f;
	public float fallGravity = -0.01f;
	public float hopForce = 0.2f;
	public float walkSpeed = 0.5f;
	public float chargeSpeed = 2f;
	public int chargeFrames = 60;
	public float dropForce = 2f;
	public float dropSpeed = 1f;
	public float dropGravity = -0.05f;
	public int getUpFrames = 60;
	public float chaseJump = 1f;
	public float chaseSpeed = 0.5f;
	public float chaseGravity = -0.05f;
	public int slamFrames = 30;
	public int downFrames = 30;
	public float slamGravity = -1f;
	public int waitFrames = 60;
	public float shadowWidth = 9f;
	public float effectHeight = 10f;
	public float detectRange = 300f;
	public float chaseRange = 80f;

	public int GetLowHealth () {
		return lowHealth;
	}

	/// <summary>
	/// Only x and z of this value matter, because UpdateStateSlam overwrites y with 30.
	/// </summary>
	public void SetSlamTarget (Vector3 value) {
		slamTarget = value;
	}
	public void SetPosition (Vector3 value) {
		position = value;
	}
	public void SetForward (Vector3 value) {
		forward = value;
	}
	public GameObject GetShadow () {
		return shadow;
	}
	public GameObject GetBody () {
		return body;
	}
	public int GetFrameCount () {
		return frameCount;
	}
	public Vector3 GetOffsetPosition () {
		return position + offset;
	}
	public Vector3 GetPosition () {
		return position;
	}
	public Vector3 GetForward () {
		return forward;
	}
	public void SetTargetDirection (Vector3 value) {
		targetDirection = value;
	}
	public Vector3 GetScale () {
		return new Vector3 (scale, scale, scale);
	}
	public Vector3 GetShadowPosition () {
		Vector3 ground = GetPosition ();
		ground.y = 0.05f;
		return ground;
	}

	public Vector3 GetShadowScale () {
		Vector3 size;
		size.x = shadowWidth;
		size.y = 1f;
		size.z = shadowWidth;
		return size;
	}

	public Vector3 GetGroundPosition () {
		Vector3 ground = GetPosition ();
		ground.y = 0.05f;
		return ground;
	}

	/// <summary>
	/// This stretched 9 by 15 footprint is used during the charge, when ApplyTransforms also turns
	/// the shadow along forward.
	/// </summary>
	public Vector3 GetLargeShadowScale () {
		Vector3 size;
		size.x = 9f;
		size.y = 1f;
		size.z = 15f;
		return size;
	}
	
	public float GetEffectOffsetY () {
		return effectHeight;
	}
	
	/// <summary>
	/// Unlike the shadow, the effect floats effectHeight (10) above the boss.
	/// </summary>
	public Vector3 GetEffectPosition () {
		Vector3 above = position;
		above.y += effectHeight;
		return above;
	}
	
	public Vector3 GetEffectScale () {
		Vector3 size;
		size.x = effectHeight;
		size.y = effectHeight;
		size.z = effectHeight;
		return size;	
	}
	
	public float GetDetectRange () {
		return detectRange;
	}
	
	public float GetChaseRange () {
		return chaseRange;
	}

	public void Initialize (GameObject bodyObject, GameObject shadowPrefab, GameObject effectPrefab) {
		effect = (GameObject)Object.Instantiate (effectPrefab);
		SetupModels (bodyObject, shadowPrefab);
	}
	/// <summary>
	/// The body is the passed object itself, not a copy, so DestroyObjects destroys the caller's
	/// object. All six pose paths, Fire1 and the five named scene objects must exist, or the
	/// chained lookups throw.
	/// </summary>
	public void SetupModels (GameObject bodyObject, GameObject shadowPrefab) {
		body = bodyObject;
		shadow = (GameObject)Object.Instantiate (shadowPrefab);
		parts [0] = body.transform.FindChild ("enemypos/boss_tati").gameObject;
		parts [1] = body.transform.FindChild ("enemypos/boss_ido").gameObject;
		parts [2] = body.transform.FindChild ("enemypos/boss_dame").gameObject;
		parts [3] = body.transform.FindChild ("enemypos/boss_down").gameObject;
		parts [4] = body.transform.FindChild ("enemypos/boss_atk").gameObject;
		parts [5] = body.transform.FindChild ("enemypos/boss_prs").gameObject;
		fire = body.transform.FindChild ("Fire1").gameObject;
		fire.SetActiveRecursively (true);
		attackSound = GameObject.Find ("Se_tc_atk").GetComponent<AudioSource> ();
		okiSound = GameObject.Find ("Se_tc_oki").GetComponent<AudioSource> ();
		prsSound = GameObject.Find ("Se_tc_prs").GetComponent<AudioSource> ();
		prsIdoSound = GameObject.Find ("Se_tc_prsido").GetComponent<AudioSource> ();
		downSound = GameObject.Find ("Se_p_down").GetComponent<AudioSource> ();
		// Starts in StateDrop, so the boss falls from its start height before the press.
		SetState (StateDrop);
		position.x = 0f;
		position.y = 0f;
		position.z = 0f;
		velocity.x = 0f;
		velocity.y = 0f;
		velocity.z = 0f;
		forward.x = 1f;
		forward.y = 0f;
		forward.z = 0f;
		hitPoints = maxHitPoints;
		lowHealth = 0;
	}
	public void UpdateState () {
		switch (GetState()) {
		case StateIdle:
			UpdateStateIdle ();
			break;
		case StateRise:
			UpdateStateRise ();
			break;
		case StateCharge:
			UpdateStateCharge ();
			break;
		case StateFall:
			UpdateStateFall ();
			break;
		case StateDown:
			UpdateStateDown ();
			break;
		case StateSlam:
			UpdateStateSlam ();
			break;
		case StateHover:
			UpdateStateHover ();
			break;
		case StateDrop:
			UpdateStateDrop ();
			break;
		case StatePress:
			UpdateStatePress ();
			break;
		case StateLand:
			UpdateStateLand ();
			break;
		case StateGetUp:
			UpdateStateGetUp ();
			break;
		case StateWait:
			UpdateStateWait ();
			break;
		}
	}
	public void DestroyObjects () {
		Object.Destroy (body);
		Object.Destroy (shadow);
		Object.Destroy (effect);
	}
	/// <summary>
	/// Hides all six poses and shows only the one at index, 0..5, and refreshes the effect
	/// transform.
	/// </summary>
	public void ShowBossPart (int index) {
		for (int i = 0; i < 6; i++) {
			parts[i].SetActiveRecursively(false);
		}
		parts [index].SetActiveRecursively (true);
		if(effect != null){
			effect.transform.position = GetEffectPosition ();
			effect.transform.localScale = GetEffectScale ();
		}
	}
	public void ApplyTransforms () {
		// Each state maps to one pose. StateIdle has no branch, so after the final landing the
		// previous state's pose stays visible. StateEnd, which UpdateState does not dispatch,
		// shows pose 1.
		if (GetState () == StateDown) {
			ShowBossPart(3);
		}
		if (GetState () == StateSlam) {
			ShowBossPart(0);
		}
		if (GetState () == StateHover) {
			ShowBossPart(0);
		}
		if (GetState () == StateDrop) {
			ShowBossPart(0);
		}
		if (GetState () == StatePress) {
			ShowBossPart(5);
		}
		if (GetState () == StateLand) {
			ShowBossPart(2);
		}
		if (GetState () == StateGetUp) {
			ShowBossPart(2);
		}
		if (GetState () == StateWait) {
			ShowBossPart(0);
		}
		if (GetState () == StateCharge) {
			ShowBossPart(4);
		}
		if (GetState () == StateFall) {
			ShowBossPart(2);
		}
		if (GetState () == StateRise) {
			ShowBossPart(1);
		}
		if (GetState () == StateEnd) {
			ShowBossPart(1);
		}
		// Offset is reset here every frame, so the body always sits exactly at position.
		offset = new Vector3(0f, 0f, 0f);
		body.transform.position = GetOffsetPosition ();
		body.transform.LookAt(GetPosition () + GetForward ());
		// During the charge the shadow is stretched, turned along forward and moved 5 units behind
		// the boss; with forward (1,0,0) the shift is (−5,0,0). Other states set only position and
		// scale, so the shadow keeps the rotation its last LookAt gave it.
		if (GetState () == StateCharge) {
			shadow.transform.localScale = GetLargeShadowScale ();
			
			shadow.transform.LookAt(GetPosition () + GetForward ());
			Vector3 behind = new Vector3();
			behind.x = -5f * GetForward ().x;
			behind.z = -5f * GetForward ().z;
			shadow.transform.position = GetGroundPosition () + behind;
		}else {
			shadow.transform.position = GetShadowPosition ();
			shadow.transform.localScale = GetShadowScale ();
		}
	}
	public void UpdateStateIdle () {
		if (Phase == PhaseEnter) {
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	/// <summary>
	/// A hopping walk. The enter step gives an upward kick of hopForce, and each frame reapplies
	/// walkSpeed along the current forward, so turning the boss steers it mid-hop. Below ground,
	/// both height and vertical speed are mirrored; for example, y −0.3 with velocity.y −0.5
	/// becomes y 0.3 with velocity.y 0.5, so each hop rises as high as the last.
	/// </summary>
	public void UpdateStateRise () {
		if (Phase == PhaseEnter) {
			velocity.y = hopForce;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.x = walkSpeed * forward.x;
			velocity.z = walkSpeed * forward.z;
			velocity.y += fallGravity;
			position += velocity;
			if (position.y < 0f) {
				velocity.y = -velocity.y;
				position.y = -position.y;
			}
		}
	}
	/// <summary>
	/// The charge pins the boss to the ground and moves it chargeSpeed units per frame along
	/// forward. With the defaults it runs 61 frames, 2·61 = 122 units, before StateWait.
	/// </summary>
	public void UpdateStateCharge () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			position.y = 0f;
			velocity.y = 0f;
			velocity.x = chargeSpeed * forward.x;
			velocity.z = chargeSpeed * forward.z;
			attackSound.Play();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			position += velocity;
			frameCount++;
			// Wait's handler runs in this same call, so the change takes no extra frame.
			if(frameCount > chargeFrames){
				SetState (StateWait);
				UpdateStateWait ();
			}
		}
	}
	/// <summary>
	/// A hit reaction that throws the boss up by dropForce and along targetDirection. The hit point
	/// is spent in the enter step, so it counts once per entry into the state.
	/// </summary>
	public void UpdateStateFall () {
		if (Phase == PhaseEnter) {
			velocity.y = dropForce;
			velocity.x = dropSpeed * targetDirection.x;
			velocity.z = dropSpeed * targetDirection.z;
			hitPoints--;
			if(hitPoints < lowHealthThreshold){
				lowHealth = 1;
			}
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			// After landing, y is clamped to 0 but velocity is left unchanged. Neither Idle nor
			// Down moves the boss, and GetUp later overwrites all three components.
			velocity.y +=	dropGravity;
			position += velocity;
			if (position.y < 0f) {
				position.y = 0f;
				// At 0 points it settles in the idle state; otherwise it goes down at once.
				if (hitPoints <= 0) {
					SetState (StateIdle);
					UpdateStateIdle ();
				} else {
				SetState (StateDown);
				UpdateStateDown ();
				}
			}
		}
	}
	public void UpdateStateDown () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			downSound.Play ();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount++;
			// Holds for getUpFrames + 1 frames, then jumps forward via StateGetUp.
			if(frameCount > getUpFrames){
				SetState (StateGetUp);
				UpdateStateGetUp ();
			}
		}
	}
	/// <summary>
	/// The enter step records the start point and forces the target height to 30. Each frame,
	/// RemapRange gets frameCount within 0..slamFrames plus that axis's origin and target values,
	/// so the boss travels from slamOrigin to slamTarget over slamFrames (30) frames.
	/// </summary>
	public void UpdateStateSlam () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			slamOrigin = position;
			slamTarget.y = 30f;
			prsIdoSound.Play();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount++;
			// On frame slamFrames + 1 the remap is skipped, and the boss keeps the last computed
			// point while hover begins.
			if(frameCount > slamFrames){
				SetState (StateHover);
				UpdateStateHover ();
			}else {
				position.x = MathUtil.RemapRange (0f, slamFrames, slamOrigin.x, slamTarget.x, frameCount);
				position.y = MathUtil.RemapRange (0f, slamFrames, slamOrigin.y, slamTarget.y, frameCount);
				position.z = MathUtil.RemapRange (0f, slamFrames, slamOrigin.z, slamTarget.z, frameCount);
			}
		}
	}
	/// <summary>
	/// Holds in place for downFrames + 1 frames (31 with the defaults) and leaves velocity
	/// untouched.
	/// </summary>
	public void UpdateStateHover () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount++;
			if(frameCount > downFrames){
				SetState (StateDrop);
				UpdateStateDrop ();
			}
		}
	}
	/// <summary>
	/// Only y moves here, and velocity.y grows by slamGravity each frame. From 30 with velocity.y
	/// 0, the heights run 29, 27, 24, 20, 15, 9, 2 and then −6, which clamps to 0 and starts the
	/// press on the eighth frame. As the first state after SetupModels, position.y is 0, so the
	/// first frame already lands unless SetPosition raised the boss.
	/// </summary>
	public void UpdateStateDrop () {
		if (Phase == PhaseEnter) {
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.y +=	slamGravity;
			position.y += velocity.y;
			if (position.y < 0f) {
				position.y = 0f;
				velocity.y = 0f;
				SetState (StatePress);
				UpdateStatePress ();
			}
		}
	}
	/// <summary>
	/// The boss stays pressed on the ground for waitFrames + 1 frames (61) before getting up.
	/// </summary>
	public void UpdateStatePress () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			prsSound.Play();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount++;
			if(frameCount > waitFrames){
				SetState (StateGetUp);
				UpdateStateGetUp ();
			}
		}
	}
	public void UpdateStateLand () {
		if (Phase == PhaseEnter) {
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	/// <summary>
	/// The get-up jump sends the boss up at chaseJump and forward at chaseSpeed. With the defaults,
	/// the height after n frames is n − 0.025·n(n+1), which first drops below 0 at n = 40 (40 − 41
	/// = −1). The boss lands 20 units further forward and then stops completely.
	/// </summary>
	public void UpdateStateGetUp () {
		if (Phase == PhaseEnter) {
			velocity.y = chaseJump;
			velocity.x = chaseSpeed * forward.x;
			velocity.z = chaseSpeed * forward.z;
			okiSound.Play();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.y += chaseGravity;
			position += velocity;
			if (position.y < 0f) {
				position.y = 0f;
				velocity.y = 0f;
				velocity.x = 0f;
				velocity.z = 0f;
				SetState (StateWait);
				UpdateStateWait ();
			}
		}
	}
	/// <summary>
	/// Wait has no exit of its own, so the boss stays here until SetState is called from outside.
	/// </summary>
	public void UpdateStateWait () {
		if (Phase == PhaseEnter) {
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}

	/// <summary>
	/// The same bounce as Rise, but without reapplying the walk speed, so the boss keeps whatever
	/// velocity.x and velocity.z it already has.
	/// </summary>
	public void UpdateStateJumpLoop () {
		if (Phase == PhaseEnter) {
			velocity.y = hopForce;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.y += fallGravity;
			position += velocity;
			if (position.y < 0f) {
				velocity.y = -velocity.y;
				position.y = -position.y;
			}
		}
	}
}	
}
