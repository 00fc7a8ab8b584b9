using UnityEngine;
namespace App.Enemies {
/// <summary>
/// Sign slides in from x 100 to 0 in local space, then waits.
/// </summary>
class SlidingSign : StateMachine {
  public const int HiddenState = 0;
  public const int SlideInState = 1;
  public const int WaitState = 2;
  Vector3 position;
  Vector3 velocity;
  float slideSpeed = -3.0f;
  GameObject target;
  /// <summary>
  /// Scale is applied as localScale, so it is relative to the parent.
  /// </summary>
  float scale = 0.18f;

  public Vector3 GetScale() {
    return new Vector3(scale, scale, scale);                
  }

  public Vector3 GetPosition() {
    return position;
  }

  /// <summary>
  /// Entering Hidden again resets position to 0, 0, 10 on the next Tick.
  /// </summary>
  public void SetTarget(GameObject obj) {
    target = obj;
    SetState(HiddenState);
  }

  public void ApplyTransform() {
    target.transform.localScale = GetScale();
    target.transform.localPosition = GetPosition();
  }

  public void Tick() {
    switch (GetState()) {
    case HiddenState:
      StateHidden();
      break;
    case SlideInState:
      StateSlideIn();
      break;
    case WaitState:
      StateWait();
      break;
    }
  }

  public void StateHidden() {
    if (Phase == 0) {
      position.x = 0.0f;
      position.y = 0.0f;
      position.z = 10.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }

  public void StateSlideIn() {
    if (Phase == 0) {
      target.SetActiveRecursively(true);
      position.x = 100.0f;
      position.y = 0.0f;
      position.z = 10.0f;
      // At -3 per tick the sign reaches 0 after 34 ticks, and the overshoot is clamped.
      velocity.x = slideSpeed;
      velocity.y = 0.0f;
      velocity.z = 0.0f;
      AdvancePhase();
    } else if (Phase == 1) {
      position += velocity;   
      if (position.x < 0.0f) {
        position.x = 0.0f;
        SetState(WaitState);
        StateWait();
      }
    }
  }

  public void StateWait() {
    if (Phase == 0) {
      AdvancePhase();
    } else if (Phase == 1) {
      // nop
    }
  }
}
}
