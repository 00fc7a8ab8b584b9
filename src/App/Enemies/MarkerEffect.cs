/*
 * Keeps a target object at a fixed point with a uniform scale. SetTarget stores the object and
 * enters the show state, whose phase 0 step sets Position to (0, 0, 10). Position is public, so
 * callers can move it after that step. ApplyTransform copies the position and scale onto the
 * target.
 */
using UnityEngine;

namespace App.Enemies {
class MarkerEffect : StateMachine {
  public const int HiddenState = 0;
  public const int ShowState = 1;
  float scale = 1.0f;
  GameObject target;
  public Vector3 Position;

  public Vector3 GetScale() {
    return new Vector3(scale, scale, scale);                
  }

  public Vector3 GetPosition() {
    return Position;
  }

  public void SetTarget(GameObject obj) {
    target = obj;
    SetState(ShowState);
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
    case ShowState:
      StateShow();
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

  void StateShow() {
    if (Phase == 0) {
      Position.x = 0.0f;
      Position.y = 0.0f;
      Position.z = 10.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }
}
}
