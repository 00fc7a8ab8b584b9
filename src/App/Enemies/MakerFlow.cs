/*
 * Runs the maker logo sequence as a state machine. Setup must be called first: it finds the fade
 * and logo objects, starts the logo flying in and enters IdleState. Each Tick advances both
 * effects, then runs the current state's handler, which polls them to move on. Render applies both
 * effects to the scene.
 */
using UnityEngine;

namespace App.Enemies {
/// <summary>
/// Maker logo scene: fade in while the logo flies in, wait a little, then fade out and end in the
/// Start state.
/// </summary>
class MakerFlow : StateMachine {
  public const int StartState = 0;
  public const int IdleState = 1;
  public const int WaitState = 2;
  public const int EndState = 3;
  int frame;
  int waitFrames = 60;
  GameObject fadeObject;
  ScreenFade fade = new ScreenFade();
  FlyingEffect logoEffect = new FlyingEffect();
  GameObject logoObject;

  public void Setup() {
    fadeObject = GameObject.Find("FadeObj");
    fade.Initialize(fadeObject);
    fade.Begin(ScreenFade.StateShow, 30);
    logoObject = GameObject.Find("MakerObj");
    logoEffect.SetTarget(logoObject);
    logoEffect.SetState(FlyingEffect.FlyInState);
    SetState(IdleState);
  }

  public void Tick() {
    // Effects advance first so the state handler sees this tick's fade and logo states.
    fade.Tick();
    logoEffect.Tick();

    switch (GetState()) {
    case StartState:
      StateStart();
      break;
    case IdleState:
      StateIdle();
      break;
    case WaitState:
      StateWait();
      break;
    case EndState:
      StateEnd();
      break;
    }
  }

  public void Render() {
    fade.Apply();
    logoEffect.ApplyTransform();
  }

  void StateStart() {
    // After its first phase StartState does nothing, so the sequence rests here.
    if (Phase == 0) {
      AdvancePhase();
    } else if (Phase == 1) {
    }
  }

  void StateIdle() {
    if (Phase == 0) {
      fade.Begin(ScreenFade.StateFadeToClear, 30);
      AdvancePhase();
    } else if (Phase == 1) {
      if (fade.GetState() == ScreenFade.StateHold) {
        // Calling StateWait right away starts the wait in this same tick.
        SetState(WaitState);
        StateWait();
      }
    }
  }

  /// <summary>
  /// Holds the logo for waitFrames ticks once it has landed.
  /// </summary>
  void StateWait() {
    if (Phase == 0) {
      frame = 0;
      AdvancePhase();
    } else if (Phase == 1) {
      if (logoEffect.GetState() == FlyingEffect.DoneState) {
        frame++;
        // With waitFrames at 60, the wait ends on the 61st tick after the logo is done.
        if (frame > waitFrames) {
          SetState(EndState);
          StateEnd();
        }
      }
    }
  }

  void StateEnd() {
    if (Phase == 0) {
      fade.Begin(ScreenFade.StateFadeToBlack, 30);
      AdvancePhase();
    } else if (Phase == 1) {
      // StateShow again marks the fade to black as finished.
      if (fade.GetState() == ScreenFade.StateShow) {
        SetState(StartState);
        StateStart();
      }
    }
  }
}
}
