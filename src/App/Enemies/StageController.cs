/*
 * Drives a single stage. It builds the level from tiles and spawns the player, enemies, sliding
 * hazards and effect objects from template GameObjects found by name, then advances them each
 * tick. Tick steps the fade and sign, then UpdateObjects moves everything and drops finished
 * objects. UpdateEnemyTriggers switches enemies into attack modes by distance, and CheckCollisions
 * resolves orb and player hits, clamps the player and handles gates; last, the current stage state
 * runs its phase step. UpdateFrame is separate and only pushes positions to the camera and
 * renderers. Touching gates in order replaces the play area, spawns the next wave and changes
 * music, and InitializeStage must run before Tick or UpdateFrame because it finds every template
 * and audio source they use.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Enemies
{
class StageController : StateMachine
{
 /// <summary>
 /// Stage states dispatched by the switch in Tick; Phase, AdvancePhase, SetState and GetState used
 /// by each Step method come from the StateMachine base.
 /// </summary>
 public const int StateIdle = 0;
 public const int StateIntro = 1;
 public const int StateGameOver = 2;
 public const int StateOpening = 3;
 public const int StatePlay = 4;
 public const int StateCleared = 5;
 public const int StateExit = 6;
 public const int StateDefeat = 7;
 /// <summary>
 /// Set only by SetAreaBoss and cleared by InitializeStage; a boss reaching StateIdle leads to
 /// StateCleared only while this is true.
 /// </summary>
 bool isBossStage = false;
 /// <summary>
 /// Shared tick counter: StepCleared and StepDefeat each reset it in phase 0 and count it up in
 /// phase 1, and the two states never run at once.
 /// </summary>
 int frameCounter = 0;
 /// <summary>
 /// Count at which the rest pose, orbiting camera and sign start; exitDelay is the count at which
 /// StateExit begins, so 600 - 120 = 480 ticks pass between them.
 /// </summary>
 private int clearDelay = 120;
 private int exitDelay = 600;
 private SlidingSign sign = new SlidingSign();
 /// <summary>
 /// Like the other GameObject fields, found by name in InitializeStage and deactivated there, then
 /// handed on as a template or target.
 /// </summary>
 GameObject signObject;
 GameObject fadeObject;
 private ScreenFade fade = new ScreenFade();
 GameObject shadowObject;
 private PlayerController player = new PlayerController();
 /// <summary>
 /// Live objects of one kind: UpdateObjects ticks them and removes finished ones, UpdateFrame
 /// applies their transforms or renders them.
 /// </summary>
 private List<OrbController> orbs = new List<OrbController>();
 GameObject orbObject;
 private List<PigEnemy> pigs = new List<PigEnemy>();
 GameObject pigObject;
 private List<BirdEnemy> birds = new List<BirdEnemy>();
 GameObject birdObject;
 private List<BossEnemy> bosses = new List<BossEnemy>();
 GameObject bossObject;
 private List<SparkleSpawner> sparkles = new List<SparkleSpawner>();
 GameObject sparkleObject;
 private List<PuffSpawner> puffs = new List<PuffSpawner>();
 GameObject puffObject;
 private List<ShardSpawner> shards = new List<ShardSpawner>();
 GameObject shardObject;
 private List<SparkSpawner> sparks = new List<SparkSpawner>();
 GameObject sparkObject;
 private List<SmokeSpawner> smokes = new List<SmokeSpawner>();
 GameObject smokeObject;
 private BackgroundManager background = new BackgroundManager();
 GameObject mapAObject;
 GameObject mapBObject;
 private CameraPath cameraPath = new CameraPath();
 /// <summary>
 /// Filled by SetupHazards in a fixed order; the SetArea methods toggle entries by index 0 to 8, so
 /// that order must not change.
 /// </summary>
 private List<SlidingHazard> hazards = new List<SlidingHazard>();
 GameObject hazardObject;
 /// <summary>
 /// Number of gates touched so far; CheckGates uses it to choose the next area, and InitializeStage
 /// resets it to 0.
 /// </summary>
 int gateCount = 0;
 GameObject hitObject;

 /// <summary>
 /// Reassigned in InitializeStage from the AudioSource components of named scene objects, so
 /// anything assigned before that call is overwritten.
 /// </summary>
 public AudioSource bgmMain;
 public AudioSource bgmSecond;
 public AudioSource bgmBoss;
 public AudioSource seClear;
 public AudioSource seGate;
 public AudioSource sePlayerBomb;
 public AudioSource sePigBomb;
 public AudioSource seBossBomb;
 public AudioSource sePlayerShot;
 public AudioSource seTargetHit;




  /// <summary>
  /// Pushes the current simulation state to the scene without advancing it. The camera is placed
  /// first because shard and spark rendering read the camera position of this same frame.
  /// </summary>
  public void UpdateFrame()
  {
   GameObject mainCamera= GameObject.Find("Main Camera");
   cameraPath.PositionCamera(mainCamera, player.GetPosition());
   fade.Apply();
   for (int i = 0; i < hazards.Count; i ++)
    {
     hazards[i].UpdateTransform();
    }
   sign.ApplyTransform();
   background.DrawTiles();
      player.ApplyTransform();

       for (int i = 0; i < orbs.Count; i ++)
       {
        orbs[i].ApplyTransform();
       }

       for (int i = 0; i < pigs.Count; i ++)
       {
        pigs[i].ApplyTransforms();
       }

       for (int i = 0; i < birds.Count; i ++)
       {
        birds[i].ApplyTransforms();
       }

       for (int i = 0; i < bosses.Count; i ++)
       {
        bosses[i].ApplyTransforms();
       }

       for (int i = 0; i < sparkles.Count; i ++)
       {
        sparkles[i].Render();
       }

       for (int i = 0; i < puffs.Count; i ++)
       {
        puffs[i].Render();
       }

       for (int i = 0; i < shards.Count; i ++)
       {
        shards[i].Render(mainCamera.transform.position);
       }

       for (int i = 0; i < sparks.Count; i ++)
       {
        sparks[i].Render(mainCamera.transform.position);
       }

       for (int i = 0; i < smokes.Count; i ++)
       {
        smokes[i].Render();
       }

  }




  /// <summary>
  /// Wakes enemies by horizontal distance to the player: y is zeroed, so a height difference
  /// between player and enemy never changes the range test. Each switch calls the matching update
  /// at once instead of waiting for the next tick.
  /// </summary>
  private void UpdateEnemyTriggers()
  {
 for (int i = 0; i < pigs.Count; i ++)
  {
   PigEnemy pig = pigs[i];
   Vector3 offset = pig.GetPosition() - player.GetPosition();
   offset.y = 0.0f;
   float distance = offset.magnitude;
   
   // A pig in ModeNeru inside its detect range starts falling; one in ModeIdo inside its chase
   // range starts attacking.
   if (distance < pig.GetDetectRange() && pig.GetState() == PigEnemy.ModeNeru)
    {
     pig.SetState(PigEnemy.ModeFall);
     pig.UpdateStateFall();
    }

   if (distance < pig.GetChaseRange() && pig.GetState() == PigEnemy.ModeIdo)
    {
     pig.SetState(PigEnemy.ModeAttack);
     pig.UpdateStateAttack();
    }
  }


 for (int i = 0; i < birds.Count; i ++)
  {
   BirdEnemy bird = birds[i];
   Vector3 offset = bird.GetPosition() - player.GetPosition();
   offset.y = 0.0f;
   float distance = offset.magnitude;
   
   if (distance < bird.GetDetectRange() && bird.GetState() == BirdEnemy.ModeIdo)
    {
     bird.SetState(BirdEnemy.ModeAttack);
     bird.UpdateStateAttack();
    }

   // This test reads the state after the previous one, so a bird in ModeIdo whose distance is
   // under both ranges can move to ModeAttack and then ModeDive in the same pass.
   if (distance < bird.GetChaseRange() && bird.GetState() == BirdEnemy.ModeAttack)
    {
     bird.SetState(BirdEnemy.ModeDive);
     bird.UpdateStateDive();
    }
  }


 for (int i = 0; i < bosses.Count; i ++)
  {
   BossEnemy boss = bosses[i];
   // The offset is player minus boss here, the reverse of the pig and bird loops, so its
   // normalized value points from the boss toward the player and becomes the boss's facing.
   Vector3 offset = player.GetPosition() - boss.GetPosition();
   offset.y = 0.0f;
   float distance = offset.magnitude;
   
   // While GetLowHealth returns 0 the boss charges when the player is inside chase range and
   // otherwise rises while turning toward the player; any other value makes a waiting boss slam at
   // the player's current position instead.
   if (boss.GetLowHealth() == 0)
    {
     if (distance < boss.GetChaseRange())
      {
       if (boss.GetState() == BossEnemy.StateRise || boss.GetState() == BossEnemy.StateWait)
        {
         boss.SetForward(Vector3.Normalize(offset));
         boss.SetState(BossEnemy.StateCharge);
         boss.UpdateStateCharge();
        }
      }
     else
      {
       if (boss.GetState() == BossEnemy.StateWait)
        {
         boss.SetForward(Vector3.Normalize(offset));
         boss.SetState(BossEnemy.StateRise);
         boss.UpdateStateRise();
        }

       // Keeps a rising boss turned toward the player on every tick that the player stays outside
       // chase range.
       if (boss.GetState() == BossEnemy.StateRise)
        {
         boss.SetForward(Vector3.Normalize(offset));
        }
      }
    }
   else
    {
     if (boss.GetState() == BossEnemy.StateWait)
      {
       boss.SetSlamTarget(player.GetPosition());
       boss.SetState(BossEnemy.StateSlam);
       boss.UpdateStateSlam();
      }
    }
  }
  
  }




  /// <summary>
  /// Tests each orb in RotateState against enemies in vulnerable modes with a circle test: a hit
  /// needs the distance between centres under the orb's marker size plus the enemy's effect offset
  /// Y, so sizes 3 and 5 give a hit below 8 units. On a hit the orb goes idle, the enemy is knocked
  /// away from the orb, a spark spawns and the hit sound plays; UpdateObjects removes the idle orb
  /// on the next tick.
  /// </summary>
  private void CheckOrbHits(InputReader input)
  {
 for (int i = 0; i < orbs.Count; i ++)
  {
    OrbController orb = orbs[i];

    if (orb.GetState() == OrbController.RotateState)
     {
      for (int j = 0; j < pigs.Count; j ++)
       {
        if (pigs[j].GetState() == PigEnemy.ModeIdo || pigs[j].GetState() == PigEnemy.ModeAttack || pigs[j].GetState() == PigEnemy.ModeNeru || pigs[j].GetState() == PigEnemy.ModeFall)
         {
          Vector3 offset = pigs[j].GetEffectPosition() - orb.GetOrbPosition();
          float distance = offset.magnitude;

          if (distance < orb.GetMarkerSize() + pigs[j].GetEffectOffsetY())
           {
        // Exactly coincident centres would make Vector3.Normalize return a zero vector, so the
        // orb's own direction is used then.
        if (distance > 0.0f)
        {
         pigs[j].SetTargetDirection(Vector3.Normalize(offset));
        }
        else
        {
         pigs[j].SetTargetDirection(orb.GetDirection());
        }

            orb.SetState(OrbController.IdleState);
            orb.StateIdle();
            // Pigs and birds go to ModeHit, while a struck boss goes to StateFall.
            pigs[j].SetState(PigEnemy.ModeHit);
            pigs[j].UpdateStateHit();

            SparkSpawner spark = new SparkSpawner();
            spark.SetOrigin(orb.GetPosition());
            spark.Initialize(sparkObject);
            sparks.Add(spark);
            seTargetHit.Play();
           }
         }
       }


         for (int j = 0; j < birds.Count; j ++)
       {
        if (birds[j].GetState() == BirdEnemy.ModeAttack || birds[j].GetState() == BirdEnemy.ModeDive)
         {
          Vector3 offset = birds[j].GetEffectPosition() - orb.GetOrbPosition();
          float distance = offset.magnitude;

          if (distance < orb.GetMarkerSize() + birds[j].GetEffectOffsetY())
           {
        if (distance > 0.0f)
        {
         birds[j].SetTargetDirection(Vector3.Normalize(offset));
        }
        else
        {
         birds[j].SetTargetDirection(orb.GetDirection());
        }

            orb.SetState(OrbController.IdleState);
            orb.StateIdle();
            birds[j].SetState(BirdEnemy.ModeHit);
            birds[j].UpdateStateHit();

            SparkSpawner spark = new SparkSpawner();
            spark.SetOrigin(orb.GetPosition());
            spark.Initialize(sparkObject);
            sparks.Add(spark);
            seTargetHit.Play();
           }
         }
       }


         for (int j = 0; j < bosses.Count; j ++)
       {
        // A boss in any of these seven modes can be struck; in others, such as StateFall or
        // StateIdle, orbs pass it by.
        if (bosses[j].GetState() == BossEnemy.StateRise || bosses[j].GetState() == BossEnemy.StateCharge || bosses[j].GetState() == BossEnemy.StateSlam || bosses[j].GetState() == BossEnemy.StateHover || bosses[j].GetState() == BossEnemy.StateDrop || bosses[j].GetState() == BossEnemy.StatePress || bosses[j].GetState() == BossEnemy.StateWait)
         {
          Vector3 offset = bosses[j].GetEffectPosition() - orb.GetOrbPosition();
          float distance = offset.magnitude;

          if (distance < orb.GetMarkerSize() + bosses[j].GetEffectOffsetY())
           {
        if (distance > 0.0f)
        {
         bosses[j].SetTargetDirection(Vector3.Normalize(offset));
        }
        else
        {
         bosses[j].SetTargetDirection(orb.GetDirection());
        }

            orb.SetState(OrbController.IdleState);
            orb.StateIdle();
            bosses[j].SetState(BossEnemy.StateFall);
            bosses[j].UpdateStateFall();

            SparkSpawner spark = new SparkSpawner();
            spark.SetOrigin(orb.GetPosition());
            spark.Initialize(sparkObject);
            sparks.Add(spark);
            seTargetHit.Play();
           }
         }
       }
      }
    }
  }



  /// <summary>
  /// Hurts the player on contact with a dangerous enemy, but only while the player is idle, jumping
  /// or walking, so a player already hurt or shooting takes no hit. The radius test matches
  /// CheckOrbHits, with the offset pointing from enemy to player so the attack direction pushes the
  /// player away, and a shard effect spawns at the player.
  /// </summary>
  private void CheckPlayerHits(InputReader input)
  {
 if (player.GetState() == PlayerController.IdleState || player.GetState() == PlayerController.JumpState || player.GetState() == PlayerController.WalkState)
  {
   for (int i = 0; i < pigs.Count; i ++)
    {
     // Only attacking pigs, diving birds and a boss that is charging, hovering, dropping or
     // pressing can hurt the player.
     if (pigs[i].GetState() == PigEnemy.ModeAttack)
      {
       Vector3 offset = player.GetMarkerPosition() - pigs[i].GetEffectPosition();
       float distance = offset.magnitude;

       if (distance < player.GetMarkerSize() + pigs[i].GetEffectOffsetY())
        {
        if (distance > 0.0f)
        {
         player.SetAttackDirection(Vector3.Normalize(offset));
        }
        else
        {
         player.SetAttackDirection(pigs[i].GetForward());
        }
      
         player.SetState(PlayerController.HurtState);
         player.StateHurt(input);

              ShardSpawner shard = new ShardSpawner();
              shard.SetOrigin(player.GetPosition());
              shard.Initialize(shardObject);
              shards.Add(shard);
        }
      }
    }


      for (int i = 0; i < birds.Count; i ++)
    {
     if (birds[i].GetState() == BirdEnemy.ModeDive)
      {
       Vector3 offset = player.GetMarkerPosition() - birds[i].GetEffectPosition();
       float distance = offset.magnitude;

       if (distance < player.GetMarkerSize() + birds[i].GetEffectOffsetY())
        {
        if (distance > 0.0f)
        {
         player.SetAttackDirection(Vector3.Normalize(offset));
        }
        else
        {
         player.SetAttackDirection(birds[i].GetForward());
        }
      
         player.SetState(PlayerController.HurtState);
         player.StateHurt(input);

              ShardSpawner shard = new ShardSpawner();
              shard.SetOrigin(player.GetPosition());
              shard.Initialize(shardObject);
              shards.Add(shard);
        }
      }
    }


      for (int i = 0; i < bosses.Count; i ++)
    {
     if (bosses[i].GetState() == BossEnemy.StateCharge || bosses[i].GetState() == BossEnemy.StateHover || bosses[i].GetState() == BossEnemy.StateDrop || bosses[i].GetState() == BossEnemy.StatePress)
      {
       Vector3 offset = player.GetMarkerPosition() - bosses[i].GetEffectPosition();
       float distance = offset.magnitude;

       if (distance < player.GetMarkerSize() + bosses[i].GetEffectOffsetY())
        {
        if (distance > 0.0f)
        {
         player.SetAttackDirection(Vector3.Normalize(offset));
        }
        else
        {
         player.SetAttackDirection(bosses[i].GetForward());
        }
      
         player.SetState(PlayerController.HurtState);
         player.StateHurt(input);

              ShardSpawner shard = new ShardSpawner();
              shard.SetOrigin(player.GetPosition());
              shard.Initialize(shardObject);
              shards.Add(shard);
        }
      }
    }
   }
  }



  /// <summary>
  /// Keeps the player's x and z inside the current area tile and leaves y alone: in the start area
  /// (x 0 to 1100, z 0 to 50) a player at (1120, 3, 60) is moved to (1100, 3, 50).
  /// </summary>
  void ClampPlayerToArea()
  {
 // Each area tile clamps x and z in turn, so with more than one area tile the player ends inside
 // the last one; the SetArea methods add exactly one.
 for (int m = 0; m < background.AreaTiles.Count; m ++)
  {
    Vector3 pos = player.GetPosition();

    if (pos.x < background.AreaTiles[m].GetMinX())
     {
      pos.x =  background.AreaTiles[m].GetMinX();
     }

    if (background.AreaTiles[m].GetMaxX() < pos.x)
     {
      pos.x = background.AreaTiles[m].GetMaxX();
     }

    if (pos.z < background.AreaTiles[m].GetMinZ())
     {
      pos.z =  background.AreaTiles[m].GetMinZ();
     }

    if (background.AreaTiles[m].GetMaxZ() < pos.z)
     {
      pos.z = background.AreaTiles[m].GetMaxZ();
     }

    player.SetPosition(pos);
   }
  }





  /// <summary>
  /// Counts a gate when the player's x and z lie inside the gate tile, edges included, so with the
  /// start gate (x 1000 to 1100) x = 1000 already counts. Each count selects the next area and wave
  /// in order; the main track gives way to the second at gate 3 and to the boss track at gate 5.
  /// </summary>
  void CheckGates()
  {
 // Count is read again on each pass, and the SetArea call inside replaces the gate list, so after
 // a hit the loop only sees the new list.
 for (int m = 0; m < (background.GateTiles.Count); m ++)
  {
    Vector3 pos = player.GetPosition();
    HitBounds area = background.GateTiles[m];

    if (area.GetMinX() <= pos.x && (pos.x <= area.GetMaxX() && (area.GetMinZ() <= pos.z && pos.z <= area.GetMaxZ())))
     {
      // The gate tile is replaced by the next area's gate (or none after the boss gate) inside each
      // SetArea call, so one contact counts only once.
      gateCount ++;

      switch (gateCount)
      {
       case 1:

        SetAreaOne();
        SpawnWaveOne();
        seGate.Play();

        break;
       case 2:

        SetAreaTwo();
        SpawnWaveTwo();
        seGate.Play();

        break;
       case 3:

        SetAreaThree();
        SpawnWaveThree();
        seGate.Play();
        bgmMain.Stop();
        bgmSecond.Play();

        break;
       case 4:

        SetAreaFour();
        SpawnWaveFour();
        seGate.Play();

        break;
       case 5:

        SetAreaBoss();
        SpawnWaveBoss();
        seGate.Play();
        bgmSecond.Stop();
        bgmBoss.Play();

        break;
      }
     }
   }
  }




  /// <summary>
  /// Order matters: hits are resolved first, then the player is clamped, and gates are tested
  /// against the clamped position. Each gate tile lies inside its area tile, so clamping never
  /// keeps the player from reaching the gate.
  /// </summary>
  private void CheckCollisions(InputReader input)
  {
   CheckOrbHits(input);
   CheckPlayerHits(input);
   ClampPlayerToArea();
   CheckGates();
  }



  /// <summary>
  /// Sets up a fresh stage and must run before Tick. Template objects are found and deactivated
  /// before any wave or hazard is spawned, because SpawnPig, SpawnBird, SpawnBoss and the AddHazard
  /// methods pass those fields on; every list is cleared first so a repeated call starts empty.
  /// </summary>
  public void InitializeStage()
  {
       fadeObject = GameObject.Find("FadeObj");
       fade.Initialize(fadeObject);
       // The fade begins in StateShow; StepOpening later begins StateFadeToClear and waits for
       // StateHold before play starts.
       fade.Begin(ScreenFade.StateShow, 30);

       shadowObject = GameObject.Find("KageObj");  
       shadowObject.SetActiveRecursively(false);

       hitObject = GameObject.Find("HitObj");
       hitObject.SetActiveRecursively(false);

       signObject= GameObject.Find("KuriObj");  
             signObject.SetActiveRecursively(false);
             sign.SetTarget(signObject);


  GameObject playerObject = GameObject.Find("PlayerObj");

   player.Initialize(playerObject, shadowObject);

   // z 25 is the middle of the first corridor, which spans z 0 to 50, and x 0 is its low-x end.
   player.SetPosition(new Vector3(0.0f, 0.0f, 25.0f));




   orbObject = GameObject.Find("TamaObj");  
             orbObject.SetActiveRecursively(false);

    orbs.Clear();


   pigObject = GameObject.Find("EnemyAObj");  
             pigObject.SetActiveRecursively(false);

    pigs.Clear();


   birdObject = GameObject.Find("EnemyBObj");  
             birdObject.SetActiveRecursively(false);

    birds.Clear();


   bossObject = GameObject.Find("EnemyCObj");  
             bossObject.SetActiveRecursively(false);

    bosses.Clear();


   sparkleObject = GameObject.Find("BomAObj");  
             sparkleObject.SetActiveRecursively(false);

    sparkles.Clear();


   puffObject = GameObject.Find("BomCObj");  
             puffObject.SetActiveRecursively(false);

    puffs.Clear();


   shardObject = GameObject.Find("BomRObj");  
             shardObject.SetActiveRecursively(false);

    shards.Clear();


   sparkObject = GameObject.Find("BomTObj");  
             sparkObject.SetActiveRecursively(false);

    sparks.Clear();


   smokeObject = GameObject.Find("BomPObj");  
             smokeObject.SetActiveRecursively(false);

    smokes.Clear();


   mapAObject= GameObject.Find("MapAObj");  
             mapAObject.SetActiveRecursively(false);
   mapBObject= GameObject.Find("MapBObj");  
             mapBObject.SetActiveRecursively(false);

  background.SetMaps(mapAObject, mapBObject);


  // Visual tiles alternate type 1 corridors and type 2 corner squares; the area and gate tiles in
  // the SetArea methods reuse these same coordinates.
  background.SpawnTile(0.0f, 1000.0f, 0.0f, 50.0f, 1);
  background.SpawnTile(1000.0f, 1100.0f, 0.0f, 50.0f, 2);
  background.SpawnTile(1000.0f, 1100.0f, 50.0f, 1050.0f, 1);
  background.SpawnTile(1000.0f, 1100.0f, 1050.0f, 1150.0f, 2);
  background.SpawnTile(1100.0f, 2100.0f, 1050.0f, 1150.0f, 1);
  background.SpawnTile(2100.0f, 2250.0f, 1050.0f, 1150.0f, 2);
  background.SpawnTile(2100.0f, 2250.0f, 1150.0f, 2150.0f, 1);
  background.SpawnTile(2100.0f, 2250.0f, 2150.0f, 2250.0f, 2);
  background.SpawnTile(2250.0f, 3250.0f, 2150.0f, 2250.0f, 1);
  background.SpawnTile(3250.0f, 3350.0f, 2150.0f, 2250.0f, 2);
  // The last tile is the 300 by 300 boss arena centred on (3400, 2200), where SpawnWaveBoss places
  // the boss.
  background.SpawnTile(3250.0f, 3550.0f, 2050.0f, 2350.0f, 1);


    // SetAreaStart toggles no hazard, so it can run before SetupHazards; the later SetArea methods
    // index hazards 0 to 8 and rely on SetupHazards having filled the list.
    SetAreaStart();


    SpawnWaveStart();



   hazardObject = GameObject.Find("KabeObj");  
             hazardObject.SetActiveRecursively(false);

    hazards.Clear();
    SetupHazards();



    cameraPath.Restart();

    GameObject mainCamera = GameObject.Find("Main Camera");
    mainCamera.camera.backgroundColor = Color.black;

    // StepOpening runs on the first tick: it begins fade 2 and moves on to StatePlay when the
    // fade finishes.
    SetState(StateOpening);
    // Reset so the first gate touched maps to case 1 in CheckGates.
    gateCount = 0;


       // The audio sources are looked up after SetState but before any Tick can reach the Step
       // methods that stop them.
       bgmMain = GameObject.Find("BgmMae").GetComponent<AudioSource>();
       bgmSecond = GameObject.Find("BgmAto").GetComponent<AudioSource>();
       bgmBoss = GameObject.Find("BgmBos").GetComponent<AudioSource>();
       seClear =  GameObject.Find("Se_clr").GetComponent<AudioSource>();
       seGate = GameObject.Find("Se_gate").GetComponent<AudioSource>();
       sePlayerBomb = GameObject.Find("Se_p_bom").GetComponent<AudioSource>();
       sePigBomb = GameObject.Find("Se_ta_bom").GetComponent<AudioSource>();
       seBossBomb = GameObject.Find("Se_tc_bom").GetComponent<AudioSource>();
       sePlayerShot = GameObject.Find("Se_p_shot").GetComponent<AudioSource>();
       seTargetHit = GameObject.Find("Se_t_hit").GetComponent<AudioSource>();
       bgmMain.Play();





isBossStage = false;
  
  }



  /// <summary>
  /// Places a pig on the ground plane (y 0) facing the given x and z direction; every wave passes a
  /// unit vector along one axis.
  /// </summary>
  void SpawnPig(float x, float z, float dx, float dz)
   {
   PigEnemy enemy = new PigEnemy();

   enemy.SetupModels(pigObject, shadowObject);
   enemy.SetPosition(new Vector3(x, 0, z));
   enemy.SetForward(new Vector3(dx, 0, dz));
   pigs.Add(enemy);
   }



  void SpawnBird(float x, float z, float dx, float dz)
   {
   BirdEnemy enemy = new BirdEnemy();

   enemy.SetupModels(birdObject, shadowObject);
   enemy.SetPosition(new Vector3(x, 0, z));
   enemy.SetForward(new Vector3(dx, 0, dz));
   birds.Add(enemy);
   }



  /// <summary>
  /// Same pattern as SpawnPig; only SpawnWaveBoss calls it, at the arena centre.
  /// </summary>
  void SpawnBoss(float x, float z, float dx, float dz)
   {
   BossEnemy enemy = new BossEnemy();

   enemy.SetupModels(bossObject, shadowObject);
   enemy.SetPosition(new Vector3(x, 0, z));
   enemy.SetForward(new Vector3(dx, 0, dz));
   bosses.Add(enemy);
   }



  /// <summary>
  /// Takes the previous area's pigs and birds out of the scene; the boss comes only in the last
  /// wave.
  /// </summary>
  void DestroyWave()
   {
   for (int i = 0; i < pigs.Count; i ++)
    {
     pigs[i].DestroyObjects();
    }

   for (int i = 0; i < birds.Count; i ++)
    {
     birds[i].DestroyObjects();
    }
   }



  /// <summary>
  /// Fills the first corridor: baseZ 25 with marginZ 14 puts the side lanes at z 11 and 39, inside
  /// the 0 to 50 corridor. Six pigs from x 200 to 430 come before six birds from x 500 to 730, all
  /// facing -x toward the player's start at x 0.
  /// </summary>
  void SpawnWaveStart()
  {
     float baseX = 0;
  float baseZ = 25;
     float marginZ = 14.0f;

     float minZ = baseZ - marginZ;
     float maxZ = baseZ + marginZ;

     float dirX = -1;
     float dirZ = 0;

   // DestroyWave only removes the scene objects; the Clear calls after it drop the references so
   // old enemies are no longer ticked, triggered or hit-tested.
   DestroyWave();
   pigs.Clear();
   birds.Clear();
   bosses.Clear();

   SpawnPig(baseX + 200.0f, baseZ, dirX, dirZ);
   SpawnPig(baseX + 300.0f, minZ, dirX, dirZ);
   SpawnPig(baseX + 300.0f, maxZ, dirX, dirZ);
   SpawnPig(baseX + 400.0f, baseZ, dirX, dirZ);
   SpawnPig(baseX + 430.0f, minZ, dirX, dirZ);
   SpawnPig(baseX + 430.0f, maxZ, dirX, dirZ);

   SpawnBird(baseX + 500.0f, baseZ, dirX, dirZ);
   SpawnBird(baseX + 600.0f, minZ, dirX, dirZ);
   SpawnBird(baseX + 600.0f, maxZ, dirX, dirZ);
   SpawnBird(baseX + 700.0f, baseZ, dirX, dirZ);
   SpawnBird(baseX + 730.0f, minZ, dirX, dirZ);
   SpawnBird(baseX + 730.0f, maxZ, dirX, dirZ);
  }




  /// <summary>
  /// The second corridor runs along z at x 1000 to 1100, so lanes at 1050 ± 12 and ± 36 give x
  /// 1014, 1038, 1062 and 1086. Ten pigs from z 250 to 480 and ten birds from z 550 to 780 all face
  /// -z, back toward the corner the player enters from.
  /// </summary>
  void SpawnWaveOne()
  {
     float startZ= 50;
  float baseX = 1050.0f;
  float dirX= 0;
     float dirZ = -1;

     float innerLeftX = baseX - 12.0f;
     float innerRightX = baseX + 12.0f;

     float outerLeftX = baseX - 36.0f;
     float outerRightX = baseX + 36.0f;

   DestroyWave();
   pigs.Clear();
   birds.Clear();
   bosses.Clear();

   SpawnPig(baseX, startZ+200, dirX, dirZ);
   SpawnPig(innerLeftX, startZ+300, dirX, dirZ);
   SpawnPig(innerRightX, startZ+300, dirX, dirZ);
   SpawnPig(outerLeftX, startZ+300, dirX, dirZ);
   SpawnPig(outerRightX, startZ+300, dirX, dirZ);
   SpawnPig(baseX, startZ+400, dirX, dirZ);
   SpawnPig(innerLeftX, startZ+430, dirX, dirZ);
   SpawnPig(innerRightX, startZ+430, dirX, dirZ);
   SpawnPig(outerLeftX, startZ+430, dirX, dirZ);
   SpawnPig(outerRightX, startZ+430, dirX, dirZ);

   SpawnBird(baseX, startZ+500, dirX, dirZ);
   SpawnBird(innerLeftX, startZ+600, dirX, dirZ);
   SpawnBird(innerRightX, startZ+600, dirX, dirZ);
   SpawnBird(outerLeftX, startZ+600, dirX, dirZ);
   SpawnBird(outerRightX, startZ+600, dirX, dirZ);
   SpawnBird(baseX, startZ+700, dirX, dirZ);
   SpawnBird(innerLeftX, startZ+730, dirX, dirZ);
   SpawnBird(innerRightX, startZ+730, dirX, dirZ);
   SpawnBird(outerLeftX, startZ+730, dirX, dirZ);
   SpawnBird(outerRightX, startZ+730, dirX, dirZ);
  }




  /// <summary>
  /// The third corridor runs along x with z 1050 to 1150, so the four lanes are z 1058, 1086, 1114
  /// and 1142. Three diagonal lines of four pigs start at x 1400, 1600 and 1800, step 10 in x per
  /// lane and face -x; the middle line crosses the lanes in the opposite order.
  /// </summary>
  void SpawnWaveTwo()
  {
     float baseX = 1100;
  float baseZ = 1100.0f;

     float dirX = -1;
     float dirZ = 0;

     float outerLowZ = baseZ - 42.0f;
     float innerLowZ = baseZ - 14.0f;
     float innerHighZ = baseZ + 14.0f;
     float outerHighZ = baseZ + 42.0f;

   DestroyWave();
   pigs.Clear();
   birds.Clear();
   bosses.Clear();

   SpawnPig(baseX+300, outerHighZ, dirX, dirZ);
   SpawnPig(baseX+310, innerHighZ, dirX, dirZ);
   SpawnPig(baseX+320, innerLowZ, dirX, dirZ);
   SpawnPig(baseX+330, outerLowZ, dirX, dirZ);

   SpawnPig(baseX+500, outerLowZ, dirX, dirZ);
   SpawnPig(baseX+510, innerLowZ, dirX, dirZ);
   SpawnPig(baseX+520, innerHighZ, dirX, dirZ);
   SpawnPig(baseX+530, outerHighZ, dirX, dirZ);

   SpawnPig(baseX+700, outerHighZ, dirX, dirZ);
   SpawnPig(baseX+710, innerHighZ, dirX, dirZ);
   SpawnPig(baseX+720, innerLowZ, dirX, dirZ);
   SpawnPig(baseX+730, outerLowZ, dirX, dirZ);
  }




  /// <summary>
  /// The fourth corridor runs along z at x 2100 to 2250; lanes 2175 ± 18 and ± 54 give x 2121,
  /// 2157, 2193 and 2229. Nine pigs and eight birds are mixed in rows from z 1350 to 1880, all
  /// facing -z.
  /// </summary>
  void SpawnWaveThree()
  {
     float startZ = 1150;
  float baseX = 2175;
  float dirX = 0;
     float dirZ = -1;

     float innerLeftX = baseX - 18.0f;
     float innerRightX = baseX + 18.0f;

   float outerLeftX = baseX - 54.0f;
   float outerRightX = baseX + 54.0f;

   DestroyWave();
   pigs.Clear();
   birds.Clear();
   bosses.Clear();

   SpawnPig(baseX, startZ+200, dirX, dirZ);
   SpawnPig(innerLeftX, startZ+300, dirX, dirZ);
   SpawnPig(innerRightX, startZ+300, dirX, dirZ);

   SpawnBird(outerLeftX, startZ+330, dirX, dirZ);
   SpawnBird(outerRightX, startZ+330, dirX, dirZ);


    SpawnPig(innerLeftX, startZ+430, dirX, dirZ);
    SpawnBird(innerRightX, startZ+430, dirX, dirZ);
    SpawnPig(outerLeftX, startZ+430, dirX, dirZ);
    SpawnBird(outerRightX, startZ+430, dirX, dirZ);



   SpawnPig(innerLeftX, startZ+600, dirX, dirZ);
   SpawnPig(innerRightX, startZ+600, dirX, dirZ);

   SpawnBird(outerLeftX, startZ+630, dirX, dirZ);
   SpawnBird(outerRightX, startZ+630, dirX, dirZ);
   
   
    SpawnPig(innerLeftX, startZ+730, dirX, dirZ);
    SpawnBird(innerRightX, startZ+730, dirX, dirZ);
    SpawnPig(outerLeftX, startZ+730, dirX, dirZ);
    SpawnBird(outerRightX, startZ+730, dirX, dirZ);
  }

  /// <summary>
  /// The fifth corridor runs along x with z 2150 to 2250; pigs stand in pairs at z 2186 and 2214 on
  /// x 2550, 2750 and 2950 facing -x. Birds start at z 2260, ten units past the corridor's upper
  /// edge, facing -z into it, at x 2600, 2650, 2800, 2850, 3000 and 3050.
  /// </summary>
  void SpawnWaveFour()
  {
     float baseX = 2250;
  float baseZ = 2200.0f;

     float dirX = -1;
     float dirZ = 0;

     float lowZ = baseZ - 14.0f;
     float highZ = baseZ + 14.0f;

     float birdZ0 = baseZ + 60.0f;
   float birdZ1 = baseZ + 60.0f;

   DestroyWave();
   pigs.Clear();
   birds.Clear();
   bosses.Clear();

   SpawnPig(baseX+300, lowZ, dirX, dirZ);
   SpawnPig(baseX+300, highZ, dirX, dirZ);

   SpawnBird(baseX+350, birdZ0, 0, -1);

    SpawnBird(baseX+400, birdZ1, 0, -1);



   SpawnPig(baseX+500, lowZ, dirX, dirZ);
   SpawnPig(baseX+500, highZ, dirX, dirZ);

   SpawnBird(baseX+550, birdZ0, 0, -1);

    SpawnBird(baseX+600, birdZ1, 0, -1);



   SpawnPig(baseX+700, lowZ, dirX, dirZ);
   SpawnPig(baseX+700, highZ, dirX, dirZ);

   SpawnBird(baseX+750, birdZ0, 0, -1);

    SpawnBird(baseX+800, birdZ1, 0, -1);
  }




  /// <summary>
  /// Arena wave around (3400, 2200): a top row at z 2300 facing -z and a bottom row at z 2100
  /// facing +z, both at x 3320, 3350, 3450 and 3480, plus a column at z 2100, 2150, 2250 and 2300
  /// facing -x, then the boss at the centre facing -x.
  /// </summary>
  void SpawnWaveBoss()
  {
  float baseX = 3400.0f;
  float baseZ= 2200.0f;
     float dirX = -1;
     float dirZ = 0;

  float marginX= 80.0f;
  float shortX = 50.0f;

  float marginZ= 100.0f;
  float shortZ= 50.0f;

     // marginZ is added to baseX here, so the right column of pigs sits at x =
     // 3400 + 100 = 3500, not at baseX + marginX = 3480 as the top and bottom rows use.
     float downDx = 0.0f;
  float downDz = -1.0f;

     float upDx = 0.0f;
  float upDz = 1.0f;

   DestroyWave();
   pigs.Clear();
   birds.Clear();
   bosses.Clear();

   SpawnPig(baseX+marginZ, baseZ-marginZ, dirX, dirZ);
   SpawnPig(baseX+marginZ, baseZ-shortZ, dirX, dirZ);
   SpawnPig(baseX+marginZ, baseZ+shortZ, dirX, dirZ);
   SpawnPig(baseX+marginZ, baseZ+marginZ, dirX, dirZ);

   SpawnPig(baseX-marginX, baseZ+marginZ, downDx, downDz);
   SpawnPig(baseX-shortX, baseZ+marginZ, downDx, downDz);
   SpawnPig(baseX+shortX, baseZ+marginZ, downDx, downDz);
   SpawnPig(baseX+marginX, baseZ+marginZ, downDx, downDz);

   SpawnPig(baseX-marginX, baseZ-marginZ, upDx, upDz);
   SpawnPig(baseX-shortX, baseZ-marginZ, upDx, upDz);
   SpawnPig(baseX+shortX, baseZ-marginZ, upDx, upDz);
   SpawnPig(baseX+marginX, baseZ-marginZ, upDx, upDz);

   SpawnBoss(3400, 2200, dirX, dirZ);
  }



  /// <summary>
  /// Each SetArea method swaps in one area tile and one gate tile. Here the area covers the first
  /// corridor and its corner square, and the gate is that corner, so stepping into the corner
  /// counts gate 1.
  /// </summary>
  void SetAreaStart()
  {
   background.ClearAreaTiles();
   background.ClearGateTiles();
   // The area tile bounds where the player may move; the gate tile loads the next area.
   background.AddAreaTile(0.0f, 1100.0f, 0.0f, 50.0f);
   background.AddGateTile(1000.0f, 1100.0f, 0.0f, 50.0f);
  }



  /// <summary>
  /// Each later area spans from the corner just entered to the next corner, so the player can still
  /// stand in the square it came from. The switch also toggles the two hazards built for that
  /// corner and sets the camera mode for the new corridor: ModeBlend for corridors running along z,
  /// ModeBlendAlt for those along x.
  /// </summary>
  void SetAreaOne()
  {
   background.ClearAreaTiles();
   background.ClearGateTiles();
   background.AddAreaTile(1000.0f, 1100.0f, 0.0f, 1150.0f);
   background.AddGateTile(1000.0f, 1100.0f, 1050.0f, 1150.0f);

   hazards[0].ToggleMode();
      hazards[1].ToggleMode();

      cameraPath.SetState(CameraPath.ModeBlend);
      // Ticked at once after the mode change; UpdateObjects has already ticked the camera earlier
      // in this tick, because CheckGates runs after it.
      cameraPath.Tick();
  }



  void SetAreaTwo()
  {
   background.ClearAreaTiles();
   background.ClearGateTiles();
   background.AddAreaTile(1000.0f, 2250.0f, 1050.0f, 1150.0f);
   background.AddGateTile(2100.0f, 2250.0f, 1050.0f, 1150.0f);

   hazards[2].ToggleMode();
      hazards[3].ToggleMode();

      cameraPath.SetState(CameraPath.ModeBlendAlt);
      cameraPath.Tick();
  }



  void SetAreaThree()
  {
   background.ClearAreaTiles();
   background.ClearGateTiles();
   background.AddAreaTile(2100.0f, 2250.0f, 1050.0f, 2250.0f);
   background.AddGateTile(2100.0f, 2250.0f, 2150.0f, 2250.0f);

   hazards[4].ToggleMode();
      hazards[5].ToggleMode();

      cameraPath.SetState(CameraPath.ModeBlend);
      cameraPath.Tick();
  }



  void SetAreaFour()
  {
   background.ClearAreaTiles();
   background.ClearGateTiles();
   background.AddAreaTile(2100.0f, 3350.0f, 2150.0f, 2250.0f);
   background.AddGateTile(3250.0f, 3350.0f, 2150.0f, 2250.0f);

   hazards[6].ToggleMode();
      hazards[7].ToggleMode();

      cameraPath.SetState(CameraPath.ModeBlendAlt);
      cameraPath.Tick();
  }



  /// <summary>
  /// Only this area sets isBossStage, so only a boss removed here clears the stage; it toggles the
  /// single remaining hazard, index 8.
  /// </summary>
  void SetAreaBoss()
  {
   background.ClearAreaTiles();
   background.ClearGateTiles();
   // The boss area adds no gate tile, so no further gate can trigger after gate 5.
   background.AddAreaTile(3250.0f, 3550.0f, 2050.0f, 2350.0f);

   hazards[8].ToggleMode();

      cameraPath.SetState(CameraPath.ModeSideBlendAlt);
      cameraPath.Tick();   isBossStage=true;

  }



  /// <summary>
  /// Creates one hazard from the template and appends it; its list position becomes the index that
  /// the SetArea methods toggle.
  /// </summary>
  void AddHazardZ(int type, float startX, float startZ, float endZ)
  {
  SlidingHazard hazard = new SlidingHazard();

    hazard.LaunchAlongZ(hazardObject, type, startX, startZ, endZ);
   hazards.Add(hazard);
  }



  void AddHazardX(int type, float startZ, float endX, float endZ)
  {
  SlidingHazard hazard = new SlidingHazard();

    hazard.LaunchAlongX(hazardObject, type, startZ, endX, endZ);
   hazards.Add(hazard);
  }



  /// <summary>
  /// Builds nine hazards whose order fixes their indices: SetAreaOne toggles 0 and 1, SetAreaTwo 2
  /// and 3, SetAreaThree 4 and 5, SetAreaFour 6 and 7, and SetAreaBoss 8. The numbers line up with
  /// tile edges, such as 1000 to 1100 for the second corridor's width.
  /// </summary>
  void SetupHazards()
  {
   AddHazardX(SlidingHazard.ModeLowered, 1000.0f, 0.0f, 50.0f);

   AddHazardZ(SlidingHazard.ModeRaised, 55.0f, 1000.0f, 1100.0f);
   AddHazardX(SlidingHazard.ModeRaised, 1105.0f, 1050.0f, 1150.0f);

   AddHazardZ(SlidingHazard.ModeLowered, 1050.0f, 1000.0f, 1100.0f);
   AddHazardX(SlidingHazard.ModeLowered, 2100.0f, 1050.0f, 1150.0f);

   AddHazardZ(SlidingHazard.ModeRaised, 1155.0f, 2100.0f, 2250.0f);
   AddHazardX(SlidingHazard.ModeRaised, 2255.0f, 2150.0f, 2250.0f);

   AddHazardZ(SlidingHazard.ModeLowered, 2150.0f, 2100.0f, 2250.0f);
   AddHazardX(SlidingHazard.ModeLowered, 3255.0f, 2150.0f, 2250.0f);
  }



  /// <summary>
  /// Advances one game tick. Objects are updated, triggered and collided in every stage state, Idle
  /// and GameOver included; the state's phase logic runs only afterwards.
  /// </summary>
  public void Tick(InputReader input)
  {
   fade.Tick();
   sign.Tick();
   UpdateObjects(input);
   UpdateEnemyTriggers();
   CheckCollisions(input);

   // The state is read after the updates, so a switch to StateDefeat made in UpdateObjects gets
   // its first step in this same tick. For StateCleared, whose phase 0 already ran inside
   // UpdateObjects, this call goes on to phase 1 and the counter reaches 1 in that tick.
   switch(GetState())
    {
     case (StateIdle):
      StepIdle();
      break;

     case (StateIntro):
      StepIntro();
      break;

     case (StateGameOver):
      StepGameOver();
      break;

     case (StateOpening):
      StepOpening(input);
      break;

     case (StatePlay):
      StepPlay(input);
      break;

     case (StateCleared):
      StepCleared();
      break;

     case (StateExit):
      StepExit();
      break;

     case (StateDefeat):
      StepDefeat();
      break;

    }
  }



  /// <summary>
  /// Handles shooting, ticks the player and every object list, and removes finished objects. Each
  /// removal loop walks backward so deleting index i does not skip the element that slides into its
  /// place.
  /// </summary>
  void UpdateObjects(InputReader input)
  {
 if (player.GetState() == PlayerController.IdleState || player.GetState() == PlayerController.WalkState || player.GetState() == PlayerController.JumpState)
{
   // A shot is only possible while the player is idle, walking or jumping; once in ShootState,
   // this block spawns no further orb until the player leaves that state.
   if (input.IsPressed(input.ButtonC)==true)
   {
    player.SetState(PlayerController.ShootState);
    OrbController orb = new OrbController();

        Vector3 spawnPos = player.Position;
     // The orb appears 5 units up and 10 units ahead along the facing, so facing
     // (1,0,0) from (0,0,25) gives (10,5,25).
     spawnPos.y += 5.0f;
     spawnPos.x += 10.0f * player.Facing.x;
     spawnPos.z += 10.0f * player.Facing.z;


    orbs.Add(orb);
    orb.Initialize(spawnPos, player.Facing, orbObject);
    sePlayerShot.Play();

   }
  }


    // The player ticks after the shot check, so a press this tick has already set ShootState when
    // player.Tick runs.
    player.Tick(input);

  // A player reaching state 0 during play spawns the death smoke and moves to StateDefeat.
  if (GetState() == StatePlay)
  {
   if (player.GetState() == PlayerController.StandState)
    {
     SmokeSpawner smoke = new SmokeSpawner();
        smoke.SetOrigin(player.GetPosition());
        smoke.Initialize(smokeObject);
        smokes.Add(smoke);
        sePlayerBomb.Play();
        // StateDefeat starts a 120-tick wait and then a 120-tick fade before going to
        // StateGameOver, which stops the music.
        SetState(StateDefeat);
    }
  }



   // Orbs that CheckOrbHits set idle on the previous tick are ticked once more here before the
   // loop below removes them.
   for (int i = 0; i < orbs.Count; i ++)
    {
     orbs[i].Tick();
    }


   for (int i = orbs.Count - 1; 0 <= i; i --)
    {
    if (orbs[i].GetState() == OrbController.IdleState)
     {
      orbs[i].Release();

         orbs.Remove(orbs[i]);
     }
   }


  for (int i = 0; i < pigs.Count; i ++)
   {
    pigs[i].UpdateState();
   }

  // A pig reaching ModeTati is replaced by a sparkle effect at its position; birds below get the
  // same effect and the same sound.
  for (int i = pigs.Count - 1; 0 <= i; i --)
  {
   if (pigs[i].GetState() == PigEnemy.ModeTati)
   {
    SparkleSpawner sparkle = new SparkleSpawner();

    sparkle.SetOrigin(pigs[i].GetPosition());
    sparkle.Initialize(sparkleObject);

    sparkles.Add(sparkle);
    pigs[i].DestroyObjects();
    pigs.Remove(pigs[i]);
    sePigBomb.Play();
   }
  }


   for (int i = 0; i < birds.Count; i ++)
    {
     birds[i].UpdateState();
    }


   for (int i = birds.Count - 1; 0 <= i; i --)
    {
    if (birds[i].GetState() == BirdEnemy.ModeTati)
     {
      SparkleSpawner sparkle = new SparkleSpawner();

      sparkle.SetOrigin(birds[i].GetPosition());
      sparkle.Initialize(sparkleObject);
      sparkles.Add(sparkle);
      birds[i].DestroyObjects();

      birds.Remove(birds[i]);
      sePigBomb.Play();
     }
   }

  for (int i = 0; i < bosses.Count; i ++)
   {
    bosses[i].UpdateState();
   }

   for (int i = bosses.Count - 1; 0 <= i; i --)
    {
    // A boss reaching StateIdle is replaced by a puff effect and its own explosion sound.
    if (bosses[i].GetState() == BossEnemy.StateIdle)
     {
         PuffSpawner puff = new PuffSpawner();

      puff.SetOrigin(bosses[i].GetPosition());
      puff.Initialize(puffObject);
      puffs.Add(puff);
      bosses[i].DestroyObjects();
      bosses.Remove(bosses[i]);

      seBossBomb.Play();

      // The boss stage switches to StateCleared after the boss dies, which runs the clear
      // countdown.
      if (isBossStage)
       {
        // StepCleared is called right away so its phase-0 setup (counter reset) happens in the
        // same frame the boss is removed.
        SetState(StateCleared);
        StepCleared();
       }
     }
   }


   // Effect spawners all follow one pattern: tick every one, then destroy and drop those back in
   // StateIdle.
   for (int i = 0; i < sparkles.Count; i ++)
    {
     sparkles[i].Tick();
    }

   for (int i = sparkles.Count - 1; 0 <= i; i --)
    {
     if (sparkles[i].GetState() == SparkleSpawner.StateIdle)
      {
       sparkles[i].DestroyAll();


      sparkles.Remove(sparkles[i]);
     }
   }


   for (int i = 0; i < puffs.Count; i ++)
    {
     puffs[i].Tick();
    }


   for (int i = (puffs.Count - 1); 0 <= i; i --)
    {
     if (puffs[i].GetState() == PuffSpawner.StateIdle)
      {
       puffs[i].DestroyAll();

       puffs.Remove(puffs[i]);
     }
   }



   for (int i = 0; i < shards.Count; i ++)
    {
     shards[i].Tick();
    }


   for (int i = (shards.Count - 1); 0 <= i; i --)
    {
     if (shards[i].GetState() == ShardSpawner.StateIdle)
      {
        shards[i].DestroyAll();

        shards.Remove(shards[i]);
       }
   }


   for (int i = 0; i < smokes.Count; i ++)
    {
     smokes[i].Tick();
    }


   for (int i = (smokes.Count - 1); 0 <= i; i --)
    {
     if (smokes[i].GetState() == SmokeSpawner.StateIdle)
      {
       smokes[i].DestroyAll();
       smokes.Remove(smokes[i]);
     }
   }


   for (int i = 0; i < sparks.Count; i ++)
    {
     sparks[i].Tick();
    }


   for (int i = (sparks.Count - 1); 0 <= i; i --)
    {
     if (sparks[i].GetState() == SparkSpawner.StateIdle)
      {
       sparks[i].DestroyAll();
       sparks.Remove(sparks[i]);
     }
   }

   for (int i = 0; i < hazards.Count; i ++)
    {
     hazards[i].UpdateState();
    }

   cameraPath.Tick();

  }





  /// <summary>
  /// Phase 0 stops all three tracks once; phase 1 does nothing, so the stage stays here until
  /// another state is set.
  /// </summary>
  void StepIdle()
  {
  if (Phase == 0)
    {
     bgmMain.Stop();
     bgmSecond.Stop();
     bgmBoss.Stop();
     AdvancePhase();
    }
  else if (Phase == 1)
    {
    }
  }





  /// <summary>
  /// Same as StepIdle: the music stops on entry and phase 1 waits.
  /// </summary>
  void StepIntro()
  {
  if (Phase == 0)
    {
     bgmMain.Stop();
     bgmSecond.Stop();
     bgmBoss.Stop();
     AdvancePhase();
    }
  else if (Phase == 1)
    {
    }
  }




  /// <summary>
  /// Entered from StepDefeat once the fade is shown; stops the music and then waits in phase 1.
  /// </summary>
  void StepGameOver()
  {
  if (Phase == 0)
    {
     bgmMain.Stop();
     bgmSecond.Stop();
     bgmBoss.Stop();
     AdvancePhase();
    }
  else if (Phase == 1)
    {
    }
  }




  /// <summary>
  /// Phase 0 begins the 30-tick fade to clear; phase 1 polls it every tick and, once it holds,
  /// switches to StatePlay and runs that state's first phase at once.
  /// </summary>
  void StepOpening(InputReader input)
  {
  if (Phase == 0)
    {
      fade.Begin(ScreenFade.StateFadeToClear, 30);
      AdvancePhase();
    }
  else if (Phase == 1)
    {
      if (fade.GetState() == ScreenFade.StateHold)
       {
        SetState(StatePlay);
        StepPlay(input);
     }
   }
  }




  /// <summary>
  /// Holds no gameplay itself: play happens in UpdateObjects, UpdateEnemyTriggers and
  /// CheckCollisions, which Tick runs in every state; being in StatePlay only lets UpdateObjects
  /// turn a downed player into a defeat.
  /// </summary>
  void StepPlay(InputReader input)
  {
  if (Phase == 0)
    {
     AdvancePhase();
    }
  else if (Phase == 1)
    {
    }
  }



  /// <summary>
  /// The tick the boss is removed runs phase 0 here and, through the switch in Tick, the first
  /// phase-1 count; the rest effects start when the count reaches 120 and StateExit at 600. The
  /// equality tests each fire once because the counter only grows.
  /// </summary>
  void StepCleared()
  {
  if (Phase == 0)
    {
     frameCounter = 0;
     AdvancePhase();
    }
  else if (Phase == 1)
    {
     frameCounter ++;

     if (frameCounter == clearDelay)
      {
       bgmBoss.Stop();
       player.SetState(PlayerController.RestState);
       player.StateRest();

       cameraPath.SetState(CameraPath.ModeOrbit);
       cameraPath.UpdateOrbit();

       sign.SetState(SlidingSign.SlideInState);
       sign.StateSlideIn();

       seClear.Play();
      }

     if (frameCounter == exitDelay)
      {
       SetState(StateExit);
       StepExit();
    }
   }
  }



  /// <summary>
  /// Phase 0 starts a 30-tick fade to black; phase 1 polls until the fade reports StateShow.
  /// </summary>
  void StepExit()
  {
  if (Phase == 0)
    {
      fade.Begin(ScreenFade.StateFadeToBlack, 30);

      AdvancePhase();
   }
  else if (Phase == 1)
    {
      if (fade.GetState() == ScreenFade.StateShow)
       {
        // After the fade reports state 1 the controller drops to StateIdle, which stops all three
        // music tracks and then waits.
        SetState(StateIdle);
        StepIdle();
     }
   }
  }




  /// <summary>
  /// Setting the fade to StateHold first keeps the StateShow check below from matching before the
  /// fade to black has been begun.
  /// </summary>
  void StepDefeat()
  {
  if (Phase == 0)
    {
     frameCounter = 0;

     fade.SetState(ScreenFade.StateHold);

     AdvancePhase();
   }
  else if (Phase == 1)
    {
     frameCounter ++;

     // The fade begins 120 ticks after entering StateDefeat and lasts 120 ticks, so
     // the switch happens about 240 ticks later.
     if (frameCounter == 120)
      {
        fade.Begin(ScreenFade.StateFadeToBlack, 120);
      }

     if (fade.GetState() == ScreenFade.StateShow)
      {
       SetState(StateGameOver);
       StepGameOver();
     }
   }
   }
  }
}
