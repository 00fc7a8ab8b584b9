using System.Collections.Generic;
using System.Linq;
using App.Enemies;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The Stage scene as ScnStage runs it: InitializeStage and a first tick, then each frame
	/// PollKeys, Tick and UpdateFrame.
	/// </summary>
	public class StageTests
	{
		StageController stage = new StageController();
		InputReader input = new InputReader();

		public StageTests()
		{
			Host.NewScene();
			stage.InitializeStage();
			input.ClearStates();
			stage.Tick(input);
			stage.UpdateFrame();
		}

		void Frame(params KeyCode[] keys)
		{
			Host.Hold(keys);
			input.PollKeys();
			stage.Tick(input);
			stage.UpdateFrame();
		}

		/// <summary>
		/// The arrows that walk from one point toward another, diagonals included.
		/// </summary>
		static KeyCode[] Toward(Vector3 from, Vector3 to)
		{
			// An axis gets a key when it is more than 1 unit off and more than half the other
			// axis's gap: from the origin, (10, 0, 3) gives RightArrow only, and (10, 0, 8) adds
			// UpArrow.
			float dx = to.x - from.x, dz = to.z - from.z;
			List<KeyCode> keys = new List<KeyCode>();
			if (System.Math.Abs(dx) > 1f && System.Math.Abs(dx) > System.Math.Abs(dz) / 2f) {
				keys.Add(dx > 0f ? KeyCode.RightArrow : KeyCode.LeftArrow);
			}
			if (System.Math.Abs(dz) > 1f && System.Math.Abs(dz) > System.Math.Abs(dx) / 2f) {
				keys.Add(dz > 0f ? KeyCode.UpArrow : KeyCode.DownArrow);
			}
			return keys.ToArray();
		}

		/// <summary>
		/// The nearest enemy on the ground plane, or null when none is within range.
		/// </summary>
		static Transform NearestEnemy(Vector3 me, bool boss, float range)
		{
			// Each match shrinks range to its own distance, so the last match kept is the nearest;
			// y is ignored, and EnemyCObj counts only when boss is true.
			Transform best = null;
			foreach (GameObject obj in GameObject.sceneObjects) {
				bool enemy = obj.name == "EnemyAObj(Clone)" || obj.name == "EnemyBObj(Clone)" || (boss && obj.name == "EnemyCObj");
				Vector3 d = obj.transform.position - me;
				d.y = 0f;
				if (enemy && d.magnitude < range) {
					best = obj.transform;
					range = d.magnitude;
				}
			}
			return best;
		}

		[Fact]
		public void SteeringThroughTheFiveGatesClearsTheStage()
		{
			// The sixth gate repeats the fifth so gates[passed] stays in bounds once all five gate
			// sounds have played.
			Vector3[] gates = {
				new Vector3(1050f, 0f, 25f), new Vector3(1050f, 0f, 1100f), new Vector3(2175f, 0f, 1100f),
				new Vector3(2175f, 0f, 2200f), new Vector3(3300f, 0f, 2200f), new Vector3(3300f, 0f, 2200f)
			};
			// aimed alternates a step toward the enemy with a press of C, so C is released between
			// shots and each one is a fresh press.
			bool aimed = false;
			for (int tick = 0; tick < 20000 && stage.GetState() != 0; tick++) {
				int passed = Host.Sounds().Count(s => s == "Se_gate");
				Vector3 me = Host.Object("PlayerObj").position;
				Transform enemy = NearestEnemy(me, passed == 5, 55f);
				if (enemy == null) {
					Frame(Toward(me, gates[passed]));
				} else if (enemy.position.y > 2f && enemy.gameObject.name == "EnemyCObj") {
					// The boss in the air is coming down where the player stood: step aside.
					Frame(Toward(enemy.position, me));
				} else if (aimed == false) {
					Frame(Toward(me, enemy.position));
					aimed = true;
				} else {
					Frame(KeyCode.C);
					aimed = false;
				}
			}
			List<string> sounds = Host.Sounds();
			Assert.Equal(5, sounds.Count(s => s == "Se_gate"));
			// BgmAto must play and come no later than BgmBos, and Se_tc_bom no later than Se_clr;
			// IndexOf gives -1 for a missing sound, which falls outside the range.
			Assert.InRange(sounds.IndexOf("BgmAto"), 0, sounds.IndexOf("BgmBos"));
			Assert.Contains("Se_ta_bom", sounds);
			Assert.InRange(sounds.IndexOf("Se_tc_bom"), 0, sounds.IndexOf("Se_clr"));
			Assert.Equal(0, stage.GetState());
		}

		[Fact]
		public void ThreeHurtsEndTheGame()
		{
			for (int tick = 0; tick < 1000 && stage.GetState() != 2; tick++) {
				Vector3 me = Host.Object("PlayerObj").position;
				Frame(Toward(me, NearestEnemy(me, false, 10000f).position));
			}
			List<string> sounds = Host.Sounds();
			Assert.Equal(3, sounds.Count(s => s == "Se_p_dame"));
			Assert.True(sounds.LastIndexOf("Se_p_dame") < sounds.IndexOf("Se_p_bom"));
			Assert.Equal(2, stage.GetState());
		}

		[Fact]
		public void TheFirstGateReplacesTheStartWave()
		{
			for (int tick = 0; tick < 1000 && Host.Sounds().Contains("Se_gate") == false; tick++) {
				Frame(KeyCode.RightArrow);
			}
			Assert.Equal(10, GameObject.sceneObjects.Count(o => o.name == "EnemyAObj(Clone)"));
			Assert.Equal(10, GameObject.sceneObjects.Count(o => o.name == "EnemyBObj(Clone)"));
		}

		[Fact]
		public void EachFloorTileShowsItsMapCopyAtItsCentre()
		{
			Transform corridor = GameObject.sceneObjects.First(o => o.name == "MapAObj(Clone)").transform;
			Transform corner = GameObject.sceneObjects.First(o => o.name == "MapBObj(Clone)").transform;
			// The corridor copy of scale 1000 centred at x 500 spans x 0 to 1000, and the corner
			// copy of scale 100 centred at 1050 spans 1000 to 1100, so the two tiles meet at x
			// 1000.
			Assert.Equal((500f, 0f, 25f), (corridor.position.x, corridor.position.y, corridor.position.z));
			Assert.Equal((1000f, 50f, 50f), (corridor.localScale.x, corridor.localScale.y, corridor.localScale.z));
			Assert.Equal((1050f, 0f, 25f), (corner.position.x, corner.position.y, corner.position.z));
			Assert.Equal((100f, 50f, 50f), (corner.localScale.x, corner.localScale.y, corner.localScale.z));
			Assert.Equal(11, GameObject.sceneObjects.Count(o => o.active && o.name.StartsWith("Map")));
		}
	}
}
