/*
 * Runs one bird enemy a frame at a time on top of StateMachine. UpdateState sends each call to the
 * handler for the current mode. A handler's first call does the enter step and advances the phase,
 * and its later calls do the per-frame step. The handlers change only position, velocity, offset
 * and frameCount, and ApplyTransforms copies those values onto the body, shadow and effect
 * objects, so it belongs after UpdateState each frame. Initialize must run before either, because
 * it creates the objects both of them use.
 */
using UnityEngine;

namespace App.Enemies{
/// <summary>
/// Bird enemy; flies at a fixed height instead of using gravity while moving.
/// </summary>
internal class BirdEnemy : StateMachine {
	private const int PhaseEnter = 0;
	private const int PhaseUpdate = 1;
	public const int ModeTati = 0;
	public const int ModeIdo = 1;
	public const int ModeAttack = 2;
	public const int ModeDive = 3;
	public const int ModeHit = 4;
	public const int ModeStand = 5;
	private int frameCount;
	public Vector3 position;
	public Vector3 forward;
	public Vector3 velocity;
	public Vector3 offset;
	public Vector3 targetDirection;
	GameObject body;
	GameObject model;
	GameObject shadow;
	GameObject effect;
	public AudioSource attackSound;
	public float scale = 1.5f;
	public float fallGravity = -0.1f;
	public float walkSpeed = 0.5f;
	public float flyHeight = 30f;
	public float attackGravity = -0.06f;
	public float attackFloor = 5f;
	public float attackSpeed = 1f;
	public float dashLift = 2f;
	public float dashSpeed = 1f;
	public int dashFrames = 20;
	public float shadowWidth = 13f;
	public float effectHeight = 10f;
	public float detectRange = 90f;
	public float chaseRange = 50f;

	public void SetPosition (Vector3 value) {
		position = value;
	}
	public void SetForward (Vector3 value) {
		forward = value;
	}
	public GameObject GetShadow () {
		return shadow;
	}
	public GameObject GetModel () {
		return model;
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
	/// <summary>
	/// The shadow stays under the bird at a fixed y of 0.05 however high the bird flies, so it
	/// marks the ground point below it.
	/// </summary>
	public Vector3 GetShadowPosition () {
		Vector3 ground;
		ground.x = position.x;
		ground.y = 0.05f;
		ground.z = position.z;
		return ground;
	}
	
	public Vector3 GetShadowScale () {
		Vector3 size;
		size.x = shadowWidth;
		size.y = 1f;
		size.z = shadowWidth;
		return size;
	}
	
	public float GetEffectOffsetY () {
		return effectHeight;
	}
	
	/// <summary>
	/// The effect sits at the bird's own position, and effectHeight sets only its size here.
	/// </summary>
	public Vector3 GetEffectPosition () {
		return position;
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
	
	/// <summary>
	/// The effect is created before SetupModels runs. Calling SetupModels alone leaves effect null,
	/// and ApplyTransforms then skips the effect.
	/// </summary>
	public void Initialize (GameObject bodyPrefab, GameObject shadowPrefab,GameObject effectPrefab) {
		effect = (GameObject)Object.Instantiate (effectPrefab);
		SetupModels (bodyPrefab, shadowPrefab);
	}
	/// <summary>
	/// The body prefab must contain the child path, and the scene must hold an object with the
	/// looked-up name that carries an AudioSource, or the chained calls throw. The vectors are
	/// reset after SetState, so the first UpdateState runs the flying enter step at the origin,
	/// facing +x.
	/// </summary>
	public void SetupModels (GameObject bodyPrefab, GameObject shadowPrefab) {
		body = (GameObject)Object.Instantiate (bodyPrefab);
		model = body.transform.FindChild ("enemypos/tori").gameObject;
		shadow = (GameObject)Object.Instantiate (shadowPrefab);
		attackSound = GameObject.Find ("Se_tb_atk").GetComponent<AudioSource> ();
		SetState (ModeIdo);
		position.x = 0f;
		position.y = 0f;
		position.z = 0f;
		velocity.x = 0f;
		velocity.y = 0f;
		velocity.z = 0f;
		forward.x = 1f;
		forward.y = 0f;
		forward.z = 0f;
	}
	/// <summary>
	/// ModeStand has no case here, so a bird set to it does nothing per frame.
	/// </summary>
	public void UpdateState () {
		switch (GetState()) {
		case ModeTati:
			UpdateStateTati ();
			break;
		case ModeIdo:
			UpdateStateIdo ();
			break;
		case ModeAttack:
			UpdateStateAttack ();
			break;
		case ModeDive:
			UpdateStateDive ();
			break;
		case ModeHit:
			UpdateStateHit ();
			break;
		}
	}
	public void DestroyObjects () {
		Object.Destroy (body);
		Object.Destroy (shadow);
		Object.Destroy (effect);
	}
	/// <summary>
	/// The body is placed at position plus offset but is faced along forward from the plain
	/// position. Every handler sets offset to zero, so the two points coincide.
	/// </summary>
	public void ApplyTransforms () {
		body.transform.position = GetOffsetPosition ();
		body.transform.LookAt(GetPosition () + GetForward());
		shadow.transform.position = GetShadowPosition ();
		shadow.transform.localScale = GetShadowScale ();
		if(effect != null){
			effect.transform.position = GetEffectPosition ();
			effect.transform.localScale = GetEffectScale ();
		}
	}
	public void UpdateStateTati () {
		if (Phase == PhaseEnter) {
			model.animation.Play("tati");
			offset = new Vector3(0f, 0f, 0f);
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	/// <summary>
	/// Ido pins the height at flyHeight on entry but never adds velocity, so the bird hovers in
	/// place while frameCount cycles 0 through 9.
	/// </summary>
	public void UpdateStateIdo () {
		if (Phase == PhaseEnter) {
			model.animation.Play("ido");
			offset = new Vector3(0f, 0f, 0f);
			frameCount = 0;
			position.y = flyHeight;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount ++;
			if (frameCount > 9) {
				frameCount = 0;
			}
		}
	}
	/// <summary>
	/// Attack sets only the horizontal velocity, and velocity.y keeps its earlier value. After
	/// SetupModels and Ido that value is 0, so the bird glides level at flyHeight, walkSpeed units
	/// per frame along forward.
	/// </summary>
	public void UpdateStateAttack () {
		if (Phase == PhaseEnter) {
			model.animation.Play("ido");
			offset = new Vector3(0f, 0f, 0f);
			frameCount = 0;
			position.y = flyHeight;
			velocity.x = walkSpeed * forward.x;
			velocity.z = walkSpeed * forward.z;
			attackSound.Play ();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			position += velocity;
			frameCount ++;
			if (frameCount > 9) {
				frameCount = 0;
			}
		}
	}
	/// <summary>
	/// Dive keeps velocity.y from before, adds attackGravity every frame and clamps the height at
	/// attackFloor. For example, from flyHeight 30 with velocity.y 0, the drop after n frames is
	/// 0.06·n(n+1)/2, which first exceeds 25 at n = 29, so the bird reaches the floor of 5 on the
	/// 29th frame and then slides level at attackSpeed.
	/// </summary>
	public void UpdateStateDive () {
		if (Phase == PhaseEnter) {
			model.animation.Play("atk");
			offset = new Vector3(0f, 0f, 0f);
			velocity.x = attackSpeed * forward.x;
			velocity.z = attackSpeed * forward.z;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.y += attackGravity;
			position += velocity;
			if(position.y < attackFloor){
				position.y = attackFloor;
				velocity.y = 0f;
			}
		}
	}
	/// <summary>
	/// Knockback launches the bird upward at dashLift and along targetDirection, not forward. The
	/// per-frame step has no floor check; with the defaults, the height changes over the 21 frames
	/// by 2·21 − 0.1·(1+…+21) = 42 − 23.1 = 18.9.
	/// </summary>
	public void UpdateStateHit () {
		if (Phase == PhaseEnter) {
			model.animation.Play("dame");
			offset = new Vector3(0f, 0f, 0f);
			frameCount = 0;
			velocity.y = dashLift;
			velocity.x = dashSpeed * targetDirection.x;
			velocity.z = dashSpeed * targetDirection.z;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount ++;
			velocity.y += fallGravity;
			position += velocity;
			// frameCount passes dashFrames on its 21st increment. Tati's handler then runs in this
			// same call, so its enter step does not wait for the next UpdateState.
			if (frameCount > dashFrames) {
				SetState (ModeTati);
				UpdateStateTati ();
			}
		}
	}
	/// <summary>
	/// Works like Ido but leaves the height alone, so the bird stays where it is while the flying
	/// animation plays.
	/// </summary>
	public void UpdateStateStand () {
		if (Phase == PhaseEnter) {
			model.animation.Play("ido");
			offset = new Vector3(0f, 0f, 0f);
			frameCount = 0;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount++;
			if (frameCount > 9) {
				frameCount = 0;
			}
		}
	}
}	
}
