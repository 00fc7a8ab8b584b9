/*
 * Places a target object at one of two fixed points chosen by state: A at (-11.3, -3.8, 10) and B
 * at (-11.3, -7.6, 10), which are 3.8 units apart vertically. SetTarget stores the object and
 * enters state A. After a state switch, the new state's phase 0 step sets its point.
 * ApplyTransform copies the position and unit scale onto the target.
 */
using UnityEngine;
namespace App.Enemies {
class StagePointer : StateMachine {
  public const int HiddenState = 0;
  public const int PositionAState = 1;
  public const int PositionBState = 2;
  Vector3 position;
  GameObject target;
  float scale = 1.0f;	

  public Vector3 GetScale() {
    return new Vector3(scale, scale, scale);                
  }

  public Vector3 GetPosition() {
    return position;
  }

  public void SetTarget(GameObject obj) {
    target = obj;
    SetState(PositionAState);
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
    case PositionAState:
      StatePositionA();
      break;
    case PositionBState:
      StatePositionB();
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

  void StatePositionA() {
    if (Phase == 0) {
      position.x = -11.3f;
      position.y = -3.8f;
      position.z = 10.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }

  void StatePositionB() {
    if (Phase == 0) {
      position.x = -11.3f;
      position.y = -7.6f;
      position.z = 10.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }
}
}
