/*
 * Runs one scene. Setup finds the scene objects by name, builds the player, one of each enemy, a
 * logo effect, a fade and a single background tile, starts the music and enters the idle state.
 * Each Tick advances the fade and the logo, calls one update method on the player and on each
 * enemy, and then runs the scene's own states: fade in, wait for a C press, fade out. Render,
 * called after Tick, places the camera and copies these objects' state onto their transforms.
 * Setup must run first, because Tick and Render use the objects it finds.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Enemies {
class StageManager : StateMachine {
  public const int StartState = 0;
  public const int IdleState = 1;
  public const int WaitKeyState = 2;
  public const int EndState = 3;
  GameObject fadeObject;
  ScreenFade fade = new ScreenFade();
  GameObject shadowObject;
  FlyingEffect logoEffect = new FlyingEffect();
  GameObject logoObject;
  GameObject enemyAObject;
  PlayerController player = new PlayerController();
  List<PigEnemy> pigs = new List<PigEnemy>();
  List<BirdEnemy> birds = new List<BirdEnemy>();
  GameObject enemyBObject;
  List<BossEnemy> bosses = new List<BossEnemy>();
  GameObject enemyCObject;
  BackgroundManager background = new BackgroundManager();
  GameObject mapAObject;
  GameObject mapBObject;
  public AudioSource BgmEnd;
  public AudioSource SeCuron;

  public void Setup() {
    fadeObject = GameObject.Find("FadeObj");
    fade.Initialize(fadeObject);
    // The fade starts in its show state; the first step of StateIdle then switches it to fade to
    // clear.
    fade.Begin(ScreenFade.StateShow, 30);
    shadowObject = GameObject.Find("KageObj");
    // The shadow source stays inactive, and the player clones its own shadow from it.
    shadowObject.SetActiveRecursively(false);
    player.Initialize(GameObject.Find("PlayerObj"), shadowObject);
    // This is set after Initialize, which enters the walk state, so the player starts in the cycle
    // state. Tick then calls StateCycle directly instead of the player's own Tick.
    player.SetState(PlayerController.CycleState);
    player.Position = new Vector3(-50.0f, 0.0f, 0.0f);
    player.Facing = new Vector3(-1.0f, 0.0f, 0.0f);
    enemyAObject = GameObject.Find("EnemyAObj");
    enemyAObject.SetActiveRecursively(false);
    pigs.Clear();
    PigEnemy pig = new PigEnemy();
    pig.SetupModels(enemyAObject, shadowObject);
    pigs.Add(pig);
    pig.SetState(PigEnemy.ModeStand);
    pig.position = new Vector3(-25.0f, 0.0f, 0.0f);
    pig.forward = new Vector3(-1.0f, 0.0f, 0.0f);
    enemyBObject = GameObject.Find("EnemyBObj");
    enemyBObject.SetActiveRecursively(false);
    birds.Clear();
    BirdEnemy bird = new BirdEnemy();
    bird.SetupModels(enemyBObject, shadowObject);
    birds.Add(bird);
    bird.SetState(BirdEnemy.ModeStand);
    bird.position = new Vector3(10.0f, 20.0f, 0.0f);
    bird.forward = new Vector3(-1.0f, 0.0f, 0.0f);
    enemyCObject = GameObject.Find("EnemyCObj");
    enemyCObject.SetActiveRecursively(false);
    bosses.Clear();
    BossEnemy boss = new BossEnemy();
    boss.SetupModels(enemyCObject, shadowObject);
    bosses.Add(boss);
    boss.SetState(BossEnemy.StateEnd);
    boss.position = new Vector3(45.0f, 0.0f, 0.0f);
    boss.forward = new Vector3(-1.0f, 0.0f, 0.0f);
    logoObject = GameObject.Find("MakerObj");
    logoEffect.SetTarget(logoObject);
    logoEffect.SetState(FlyingEffect.FallState);
    mapAObject = GameObject.Find("MapAObj");
    mapAObject.SetActiveRecursively(false);
    mapBObject = GameObject.Find("MapBObj");
    mapBObject.SetActiveRecursively(false);
    background.SetMaps(mapAObject, mapBObject);
    // One tile covers x from -1000 to 1000 and z from -50 to 50, attached to the first map because
    // its kind is 1.
    background.SpawnTile(-1000.0f, 1000.0f, -50.0f, 50.0f, 1);
    BgmEnd = GameObject.Find("BgmEnd").GetComponent<AudioSource>();
    SeCuron = GameObject.Find("Se_curon").GetComponent<AudioSource>();
    BgmEnd.Play();
    SetState(IdleState);
  }

  public void Tick(InputReader inp) {
    fade.Tick();
    logoEffect.Tick();
    player.StateCycle();
    for (int i = 0;i<pigs.Count;i++) {
      pigs[i].UpdateStateStand();
    }
    for (int i = 0;i<birds.Count;i++) {
      birds[i].UpdateStateStand();
    }
    for (int i = 0;i<bosses.Count;i++) {
      bosses[i].UpdateStateJumpLoop();
    }

    switch (GetState()) {
    case StartState:
      StateStart();
      break;
    case IdleState:
      StateIdle(inp);
      break;
    case WaitKeyState:
      StateWaitKey(inp);
      break;
    case EndState:
      StateEnd();
      break;
    }
  }

  public void Render() {
    // The camera is looked up by name and repositioned on every Render call.
    GameObject cam = GameObject.Find("Main Camera");
    cam.transform.position = new Vector3(0, 20, -100);
    cam.transform.LookAt(new Vector3(0, 30, 0), new Vector3(0, 1, 0));
    fade.Apply();

    background.DrawTiles();
    logoEffect.ApplyTransform();
    player.ApplyTransform();
    for (int i = 0;i<pigs.Count;i++) {
      pigs[i].ApplyTransforms();
    }
    for (int i = 0;i<birds.Count;i++) {
      birds[i].ApplyTransforms();
    }
    for (int i = 0;i<bosses.Count;i++) {
      bosses[i].ApplyTransforms();
    }
  }

  void StateStart() {
    if (Phase == 0) {
      AdvancePhase();
    } else if (Phase == 1) {
    }
  }

  void StateIdle(InputReader inp) {
    if (Phase == 0) {
      fade.Begin(ScreenFade.StateFadeToClear, 30);
      AdvancePhase();
    } else if (Phase == 1) {
      // Waits until the fade reports its hold state; the next state's handler then runs in this
      // same tick.
      if (fade.GetState() == ScreenFade.StateHold) {
        SetState(WaitKeyState);
        StateWaitKey(inp);
      }
    }
  }

  void StateWaitKey(InputReader inp) {
    if (Phase == 0) {
      logoEffect.SetState(FlyingEffect.FallState);
      logoEffect.Tick();
      AdvancePhase();
    } else if (Phase == 1) {
      // The music stops and the sound plays after the switch to the end state, whose fade-out has
      // already begun in this same tick.
      if (inp.IsPressed(inp.ButtonC) == true) {
        SetState(EndState);
        StateEnd();
        BgmEnd.Stop();
        SeCuron.Play();
      }
    }
  }

  void StateEnd() {
    if (Phase == 0) {
      fade.Begin(ScreenFade.StateFadeToBlack, 30);
      AdvancePhase();
    } else if (Phase == 1) {
      // Once the fade is back in its show state, the scene moves to the start state, whose handler
      // only advances its phase.
      if (fade.GetState() == ScreenFade.StateShow) {
        SetState(StartState);
        StateStart();
      }
    }
  }
}
}
