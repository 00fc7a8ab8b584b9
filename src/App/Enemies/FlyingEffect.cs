/*
 * Moves a target object along a straight horizontal path one velocity step per Tick, then holds it
 * at x = 0. SetTarget stores the object and enters the hidden state, so another state must be set
 * before any motion begins. Each state runs a setup step on phase 0 and a per-tick step on phase
 * 1. ApplyTransform copies the computed position and uniform scale onto the target.
 */
using UnityEngine;
namespace App.Enemies {
public class FlyingEffect : StateMachine {
  public const int HiddenState = 0;
  public const int FlyInState = 1;
  public const int FallState = 2;
  public const int DoneState = 3;
  Vector3 position;
  Vector3 velocity;
  float flyInSpeed = -8.0f;
  float fallSpeed = -0.3f;
  float scale = 1.0f;
  GameObject target;

  public Vector3 GetScale() {
    return new Vector3(scale, scale, scale);                
  }

  public Vector3 GetPosition() {
    return position;
  }

  public void SetTarget(GameObject obj) {
    target = obj;
    SetState(HiddenState);
  }

  public void ApplyTransform() {
    target.transform.position = GetPosition();
    target.transform.localScale = GetScale();                
  }

  public void Tick() {
    switch (GetState()) {
    case HiddenState:
      StateHidden();
      break;
    case FlyInState:
      StateFlyIn();
      break;
    case FallState:
      StateFall();
      break;
    case DoneState:
      StateDone();
      break;
    }
  }

  void StateHidden() {
    if (Phase == 0) {
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }

  void StateFlyIn() {
    if (Phase == 0) {
      position.x = 300.0f;
      position.y = 0.0f;
      position.z = 10.0f;
      velocity.x = flyInSpeed;
      velocity.y = 0.0f;
      velocity.z = 0.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      // Fly-in starts at x = 300 and moves -8 per tick, so x drops below zero on the 38th tick
      // (300 - 38*8 = -4) and is clamped to 0.
      position += velocity;   
      if (position.x < 0.0f) {
        position.x = 0.0f;
        SetState(DoneState);
        StateDone();
      }
    }
  }

  void StateFall() {
    if (Phase == 0) {
      position.x = 100.0f;
      position.y = 45.0f;
      position.z = 0.0f;
      velocity.x = fallSpeed;
      velocity.y = 0.0f;
      velocity.z = 0.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      // Fall starts at (100, 45, 0) and moves only -0.3 in x per tick, so it takes about 334 ticks
      // to cross zero while y stays at 45.
      position += velocity;   
      if (position.x < 0.0f) {
        position.x = 0.0f;
        SetState(DoneState);
        StateDone();
      }
    }
  }

  void StateDone() {
    if (Phase == 0) {
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }
}
}
