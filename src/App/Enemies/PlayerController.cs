/*
 * Runs a player character as a state machine with walking, jumping, hurt, down, get-up, shooting,
 * rest and stand states. While idle, walking or jumping, Tick turns the arrow keys into a facing
 * and a level velocity, starts a jump on an X press, and then runs the handler for the current
 * state. The airborne states add gravity each tick and land once y drops below 0. Initialize must
 * run before Tick or ApplyTransform, because it finds the model child, clones the shadow and looks
 * up the four sound sources. ApplyTransform then moves the root, the shadow and the optional
 * damage marker to match.
 */
using UnityEngine;

namespace App.Enemies {
class PlayerController : StateMachine {
  public const int StandState = 0;
  public const int IdleState = 1;
  public const int JumpState = 2;
  public const int WalkState = 3;
  public const int ShootState = 4;
  public const int HurtState = 5;
  public const int DownState = 6;
  public const int GetUpState = 7;
  public const int RestState = 8;
  public const int CycleState = 9;
  int frame;
  public Vector3 Position;
  public Vector3 Facing;
  Vector3 velocity;	// player velocity
  Vector3 drawOffset;	// position of human
  float gravity = -0.1f;
  float walkSpeed = 3.0f;
  float jumpSpeed = 2.0f;
  float hurtJumpSpeed = 2.0f;
  float hurtKnockback = 1.0f;
  /// <summary>
  /// Number of ticks the down state waits. The exit test is frame &gt; downFrames, so with 20 the
  /// get-up starts on the 21st tick after setup.
  /// </summary>
  int downFrames = 20;
  float getUpJumpSpeed = 1.0f;
  float getUpSpeed = 0.5f;
  float shotJumpSpeed = 1.0f;
  float shotRecoil = 1.0f;
  float shadowScale = 3.0f;
  /// <summary>
  /// Negative draw offset used by the hurt, down and shoot poses; get-up uses its negation, +0.5.
  /// </summary>
  float lowerOffset = -0.5f;
  float markerSize = 3.0f;
  Vector3 attackDirection;
  int maxHitPoints = 3;
  int hitPoints;
  GameObject rootObject;
  GameObject humanModel;
  GameObject shadow;
  GameObject damageMarker;
  public void SetPosition(Vector3 value) {
    Position = value;
  }
  public int GetFrame() {return frame;}
  public Vector3 GetDrawPosition() {return Position + drawOffset;}
  public Vector3 GetPosition() {return Position;}
  public Vector3 GetFacing() {return Facing;}
  public AudioSource SfxDamage;
  public AudioSource SfxDown;
  public AudioSource SfxJump;
  public AudioSource SfxGetUp;

  public void SetAttackDirection(Vector3 value) {
    attackDirection = value;
  }

  /// <summary>
  /// The shadow sits at the player's x and z but just above the ground at y = 0.05, whatever the
  /// jump height.
  /// </summary>
  public Vector3 GetShadowPosition() {
    Vector3 ground;
    ground.x = Position.x;
    ground.y = 0.05f;
    ground.z = Position.z;
    return ground;
  }

  public Vector3 GetShadowScale() {
    Vector3 size;
    size.x = shadowScale;
    size.y = 1.0f;
    size.z = shadowScale;
    return size;
  }

  public float GetMarkerSize() { return markerSize; }

  public Vector3 GetMarkerPosition() {
    Vector3 above = Position;
    above.y += markerSize;
    return above;
  }

  public Vector3 GetMarkerScale() {
    Vector3 size;
    size.x = markerSize;
    size.y = markerSize;
    size.z = markerSize;
    return size;
  }

  /// <summary>
  /// The damage marker is cloned only here; if Initialize is called on its own, no marker is
  /// created and ApplyTransform skips a null one.
  /// </summary>
  public void Spawn(GameObject obj, GameObject shadowSource, GameObject markerSource) {
    damageMarker = (GameObject)Object.Instantiate(markerSource);
    Initialize(obj, shadowSource);
  }

  public void Initialize(GameObject obj, GameObject shadowSource) {
    // The root object is used as given, while the shadow is a fresh clone; Release destroys only
    // the shadow and the marker.
    rootObject = obj;
    humanModel = rootObject.transform.FindChild("humanpos/human").gameObject;
    shadow = (GameObject)Object.Instantiate(shadowSource);
    rootObject.SetActiveRecursively(true);
    shadow.SetActiveRecursively(true);
    SfxDamage = GameObject.Find("Se_p_dame").GetComponent<AudioSource>();
    SfxDown = GameObject.Find("Se_p_down").GetComponent<AudioSource>();
    SfxJump = GameObject.Find("Se_p_jump").GetComponent<AudioSource>();
    SfxGetUp = GameObject.Find("Se_p_oki").GetComponent<AudioSource>();
    SetState(WalkState);
    Position.x = 0.0f;
    Position.y = 0.0f;
    Position.z = 0.0f;
    velocity.x = 0.0f;
    velocity.y = 0.0f;
    velocity.z = 0.0f;
    Facing.x = 1.0f;
    Facing.y = 0.0f;
    Facing.z = 0.0f;
    // Hit points reset to 3 on each Initialize.
    hitPoints = maxHitPoints;
  }

  public void Release() {
    Object.Destroy(shadow);
    Object.Destroy(damageMarker);
  }

  public void ApplyTransform() {
    rootObject.transform.position = GetDrawPosition();
    rootObject.transform.LookAt(GetPosition() + GetFacing());
    shadow.transform.position = GetShadowPosition();
    shadow.transform.localScale = GetShadowScale();
    if (damageMarker != null) {
      damageMarker.transform.position = GetMarkerPosition();
      damageMarker.transform.localScale = GetMarkerScale();
    }
  }

  public void Tick(InputReader inp) {
    // Movement input is read only in these three states, so hurt, down, get-up, shoot and rest
    // keep whatever velocity their own setup gave them.
    if ((GetState() == IdleState) || (GetState() == WalkState) || (GetState() == JumpState)) {
      Vector3 wasd = new Vector3(0, 0, 0);
      if (inp.IsHeld(inp.KeyUp)) {
        wasd.z = 1.0f;
      } else if (inp.IsHeld(inp.KeyDown)) {
        wasd.z = -1.0f;
      }
      if (inp.IsHeld(inp.KeyLeft)) {
        wasd.x = -1.0f;
      } else if (inp.IsHeld(inp.KeyRight)) {
        wasd.x = 1.0f;
      }                
      wasd.y = 0.0f;
      // Facing changes only while a direction is held; with no key held, the last facing is kept.
      if (wasd.magnitude > 0.1f) {
        Facing = Vector3.Normalize(wasd);
      }
      // Normalizing makes diagonal moves as fast as straight ones: (1, 0, 1) becomes about (0.707,
      // 0, 0.707), giving about 2.12 per axis at walk speed 3. Unity normalizes a zero vector to
      // zero, which stops horizontal motion.
      wasd = Vector3.Normalize(wasd);
      if ((GetState() == IdleState) || (GetState() == WalkState) || (GetState() == JumpState)) {
        velocity.x = walkSpeed * wasd.x;
        velocity.z = walkSpeed * wasd.z;
      }
    }
    // Only idle or walk can start a jump, and the jump state then runs in the switch below during
    // this same Tick.
    if ((GetState() == IdleState) || (GetState() == WalkState)) {
      if (inp.IsPressed(inp.ButtonX)) {
        SetState(JumpState);	// jump
      }
    }
    switch (GetState()) {
    case StandState:
      StateStand();
      break;
    case IdleState:
      StateIdle(inp);
      break;
    case WalkState:
      StateWalk(inp);
      break;
    case JumpState:
      StateJump(inp);
      break;
    case HurtState:
      StateHurt(inp);
      break;
    case DownState:
      StateDown(inp);
      break;
    case GetUpState:
      StateGetUp(inp);
      break;
    case RestState:
      StateRest();
      break;
    case ShootState:
      StateShoot(inp);
      break;
    }
  }

  void StateStand() {
    if (Phase == 0) {
      humanModel.animation.Play("tati");
      drawOffset = new Vector3(0, 0, 0);
      rootObject.SetActiveRecursively(false);
      shadow.SetActiveRecursively(false);
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }

  void StateIdle(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("tati");
      drawOffset = new Vector3(0, 0, 0);
      AdvancePhase();
    } else if (Phase == 1) {
      if ((inp.IsHeld(inp.KeyUp) == true) || 
          (inp.IsHeld(inp.KeyDown) == true) || 
          (inp.IsHeld(inp.KeyLeft) == true) || 
          (inp.IsHeld(inp.KeyRight) == true)) {
        SetState(WalkState);
        StateWalk(inp);
      }
    }
  }

  void StateWalk(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("ido");
      drawOffset = new Vector3(0, 0, 0);
      frame = 0;
      AdvancePhase();
    } else if (Phase == 1) {
      // Only walking and the airborne states move Position; idle applies no velocity.
      Position += velocity;
      frame++;
      // frame cycles from 0 to 9 while walking.
      if (frame > 9) {
        frame = 0;
      }
      if ((inp.IsHeld(inp.KeyUp) == false) &&
          (inp.IsHeld(inp.KeyDown) == false) &&
          (inp.IsHeld(inp.KeyLeft) == false) &&
          (inp.IsHeld(inp.KeyRight) == false)) {
        SetState(IdleState);
        StateIdle(inp);
      }
    }
  }

  void StateJump(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("jamp");
      drawOffset = new Vector3(0, 0, 0);
      velocity.y = jumpSpeed;
      SfxJump.Play();
      AdvancePhase();
    } else if (Phase == 1) {
      // With jump speed 2 and gravity -0.1, y rises for 20 ticks and drops below 0 after about 40
      // ticks.
      velocity.y += gravity;
      Position += velocity;
      // On landing, y is clamped to 0 and the vertical speed is cleared, but the horizontal
      // velocity stays as the input set it.
      if (Position.y < 0.0f) {
         Position.y = 0.0f;
         velocity.y = 0.0f;
         SetState(IdleState);
         StateIdle(inp);
      }
    }
  }

  public void StateHurt(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("dame");
      drawOffset = new Vector3(0, lowerOffset, 0);
      velocity.y = hurtJumpSpeed;
      velocity.x = hurtKnockback * attackDirection.x;
      velocity.z = hurtKnockback * attackDirection.z;
      // Each entry into the hurt state costs one hit point, and the count is checked only on
      // landing. From full health, the third hit therefore leads to the stand state instead of
      // down.
      hitPoints--;
      SfxDamage.Play();
      AdvancePhase();
    } else if (Phase == 1) {
      velocity.y += gravity;
      Position += velocity;
      if (Position.y < 0.0f) {
        Position.y = 0.0f;
        velocity.y = 0.0f;
        velocity.x = 0.0f;
        velocity.z = 0.0f;
        if (hitPoints <= 0) {
          SetState(StandState);
          StateStand();
        } else {
          SetState(DownState);	
          StateDown(inp);
        }
      }
    }
  }

  void StateDown(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("down");
      drawOffset = new Vector3(0, lowerOffset, 0);
      frame = 0;
      SfxDown.Play();
      AdvancePhase();
    } else if (Phase == 1) {
      frame++;
      if (frame > downFrames) {
        SetState(GetUpState);
        StateGetUp(inp);
      }
    }
  }

  void StateGetUp(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("oki");
      // Get-up draws the model 0.5 above the position, the opposite of the lowered poses.
      drawOffset = new Vector3(0, -lowerOffset, 0);	
      velocity.y = getUpJumpSpeed;
      velocity.x = getUpSpeed * Facing.x;
      velocity.z = getUpSpeed * Facing.z;
      SfxGetUp.Play();
      AdvancePhase();
    } else if (Phase == 1) {
      velocity.y += gravity;
      Position += velocity;
      if (Position.y < 0.0f) {
        Position.y = 0.0f;
        velocity.y = 0.0f;
        velocity.x = 0.0f;
        velocity.z = 0.0f;
        SetState(IdleState);
        StateIdle(inp);
      }
    }
  }

  void StateShoot(InputReader inp) {
    if (Phase == 0) {
      humanModel.animation.Play("shot");
      drawOffset = new Vector3(0, lowerOffset, 0);	
      velocity.y = shotJumpSpeed;
      // Shooting pushes the player backward against the facing and always ends in the down state.
      velocity.x = shotRecoil * -Facing.x;
      velocity.z = shotRecoil * -Facing.z;
      AdvancePhase();
    } else if (Phase == 1) {
      velocity.y += gravity;
      Position += velocity;
      if (Position.y < 0.0f) {
        Position.y = 0.0f;
        velocity.y = 0.0f;
        velocity.x = 0.0f;
        velocity.z = 0.0f;
        SetState(DownState);	
        StateDown(inp);
      }
    }
  }

  public void StateRest() {
    if (Phase == 0) {
      humanModel.animation.Play("kuri");
      drawOffset = new Vector3(0, 0, 0);	
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }

  /// <summary>
  /// Tick has no case for this state, so a caller that wants it runs this method directly each
  /// tick. It only counts frames and does not move the player.
  /// </summary>
  public void StateCycle() {
    if (Phase == 0) {
      humanModel.animation.Play("ido");
      drawOffset = new Vector3(0, 0, 0);	
      frame = 0;
      AdvancePhase();
    } else if (Phase == 1) {
      frame++;
      if (frame > 9) {
        frame = 0;
      }
    }
  }
}
}
