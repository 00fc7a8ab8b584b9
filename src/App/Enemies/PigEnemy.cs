/*
 * Moves one pig enemy by changing position, velocity and frameCount in per-mode handlers, several
 * of which chain into the next mode when the pig lands or times out. ApplyTransforms then copies
 * the result onto the body, shadow and effect objects. The pig starts out walking along forward.
 * An attack bounces it attackBounces times before it walks again, a fall hops it straight up and
 * back to walking, and a hit knocks it along targetDirection into standing. Initialize must run
 * first, because the update and transform code both use the objects it creates.
 */
using UnityEngine;

namespace App.Enemies{
/// <summary>
/// Pig enemy driven one frame at a time; each UpdateState call runs the current mode's enter
/// step once, then its per-frame step on later calls.
/// </summary>
internal class PigEnemy : StateMachine {
	private const int PhaseEnter = 0;
	private const int PhaseUpdate = 1;
	public const int ModeTati = 0;
	public const int ModeIdo = 1;
	public const int ModeAttack = 2;
	public const int ModeHit = 3;
	public const int ModeNeru = 4;
	public const int ModeFall = 5;
	public const int ModeStand = 6;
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
	public AudioSource jumpSound;
	public float scale = 1.5f;
	public float fallGravity = -0.1f;
	public float walkSpeed = 0.5f;
	public float jumpForce = 1f;
	public float downGravity = -0.04f;
	public float attackLift = 1f;
	public float attackGravity = -0.04f;
	public float attackSpeed = 1f;
	public int attackBounces = 5;
	public float dashLift = 2f;
	public float dashSpeed = 1f;
	public int dashFrames = 20;
	public float shadowWidth = 9f;
	public float effectHeight = 10f;
	public float detectRange = 120f;
	public float chaseRange = 50f;
	public void SetPosition(Vector3 value) {
		position = value;
	}
	public void SetForward(Vector3 value) {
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
	/// Unlike the bird's effect, this one floats effectHeight above the pig.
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

	public void Initialize (GameObject bodyPrefab, GameObject shadowPrefab, GameObject effectPrefab) {
		effect = (GameObject)Object.Instantiate (effectPrefab);
		SetupModels (bodyPrefab, shadowPrefab);
	}
	/// <summary>
	/// The body prefab must contain the child path, and the scene must hold the named sound object,
	/// or the chained calls throw. The pig starts in Ido, so the first update takes its walk
	/// velocity from forward (1,0,0).
	/// </summary>
	public void SetupModels (GameObject bodyPrefab, GameObject shadowPrefab) {
		body = (GameObject)Object.Instantiate (bodyPrefab);
		model = body.transform.FindChild ("enemypos/buta").gameObject;
		shadow = (GameObject)Object.Instantiate (shadowPrefab);
		jumpSound = GameObject.Find ("Se_ta_jump").GetComponent<AudioSource> ();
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
	public void DestroyObjects () {
		Object.Destroy (body);
		Object.Destroy (shadow);
		Object.Destroy (effect);
	}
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
	public void UpdateState () {
		switch (GetState ()) {
		case ModeTati:
			UpdateStateTati ();
			break;
		case ModeIdo:
			UpdateStateIdo ();
			break;
		case ModeAttack:
			UpdateStateAttack ();
			break;
		case ModeHit:
			UpdateStateHit ();
			break;
		case ModeNeru:
			UpdateStateNeru ();
			break;
		case ModeFall:
			UpdateStateFall ();
			break;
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
	/// The walk velocity is taken from forward only on entry. A later SetForward turns the model
	/// through ApplyTransforms but does not change its path until Ido is entered again. velocity.y
	/// is left as it is and is added each frame too.
	/// </summary>
	public void UpdateStateIdo () {
		if (Phase == PhaseEnter) {
			model.animation.Play("ido");
			offset = new Vector3(0f, 0f, 0f);
			frameCount = 0;
			velocity.x = walkSpeed * forward.x;
			velocity.z = walkSpeed * forward.z;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			position += velocity;
			frameCount++;
			if (frameCount > 9) {
				frameCount = 0;
			}
		}
	}
	/// <summary>
	/// The attack launches the pig upward at attackLift and along forward at attackSpeed, and
	/// frameCount counts ground contacts, not frames. On contact, y is clamped to 0 and velocity.y
	/// flipped. For example, with the defaults the first contact comes after 50 frames (height 50 −
	/// 0.02·2550 = −1), where velocity.y of 1 − 0.04·50 = −1 becomes +1, so every bounce repeats
	/// the first.
	/// </summary>
	public void UpdateStateAttack () {
		if (Phase == PhaseEnter) {
			model.animation.Play("atk");
			offset = new Vector3(0f, 0f, 0f);
			velocity.y = attackLift;
			velocity.x = attackSpeed * forward.x;
			velocity.z = attackSpeed * forward.z;
			frameCount = 0;
			jumpSound.Play();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.y += attackGravity;
			position += velocity;
			if (position.y < 0f) {
				position.y = 0f;
				velocity.y = -velocity.y;
				frameCount++;
				// On the fifth contact with the defaults, the pig walks again. Ido's enter step
				// sets only the x and z velocity, so velocity.y is zeroed afterwards; otherwise
				// the flipped upward speed would carry into every walking frame.
				if(frameCount >= attackBounces) {
					SetState(ModeIdo);
					UpdateStateIdo ();
					velocity.y  = 0f;
				}else {
					// Each earlier contact replays the jump sound, so it plays once on entry and
					// once per bounce except the last.
					jumpSound.Play();
				}
			}
		}
	}
	public void UpdateStateHit () {
		if (Phase == PhaseEnter) {
			model.animation.Play("dame");
			offset = new Vector3(0f, 0f, 0f);
			frameCount = 0;
			velocity.y = dashLift;
			// Knockback follows targetDirection rather than forward.
			velocity.x = dashSpeed * targetDirection.x;
			velocity.z = dashSpeed * targetDirection.z;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount ++;
			velocity.y += fallGravity;
			position += velocity;
			// With the defaults this lasts 21 update frames and then hands over to Tati, which
			// does not move the pig. With no floor check, the pig keeps whatever height this
			// leaves: 42 − 0.1·231 = 18.9 above its start.
			if (frameCount > dashFrames) {
				SetState (ModeTati);
				UpdateStateTati ();
			}
		}
	}
	/// <summary>
	/// Plays its animation and holds still. No handler moves the pig out of this mode, so leaving
	/// it takes a SetState from outside.
	/// </summary>
	public void UpdateStateNeru () {
		if (Phase == PhaseEnter) {
			model.animation.Play("neru");
			offset = new Vector3(0f, 0f, 0f);
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	/// <summary>
	/// A vertical hop in place. The horizontal velocity is cleared, and jumpForce 1 with
	/// downGravity −0.04 gives 50 frames in the air before the landing clamp hands over to walking,
	/// which restores the horizontal speed from forward.
	/// </summary>
	public void UpdateStateFall () {
		if (Phase == PhaseEnter) {
			model.animation.Play("dame");
			offset = new Vector3(0f, 0f, 0f);
			velocity.x = 0f;
			velocity.y = jumpForce;
			velocity.z = 0f;
			jumpSound.Play ();
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			velocity.y += downGravity;
			position += velocity;
			if (position.y < 0f) {
				position.y = 0f;
				velocity.y = 0f;
				SetState (ModeIdo);
				UpdateStateIdo ();
			}
		}
	}
	/// <summary>
	/// Works like Ido but sets no velocity and adds none, so the pig stays put while the walk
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
