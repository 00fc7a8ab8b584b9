/*
 * Spawns SmokeCount smoke particles from one prefab, ticks them as a group, and drops to idle once
 * all are idle. Initialize stores the prefab and enters the spawn state, and the next Tick creates
 * every particle. Render places each particle around the shared origin at the spawner's scale, and
 * DestroyAll removes every instance and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
namespace App.Enemies
{
	class SmokeSpawner : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateSpawn = 1;
	
		const int SmokeCount = 120;
		Vector3 origin;
		float scale = 7f;
		public List<Smoke> Smokes = new List<Smoke>();
		System.Random random = new System.Random();
		GameObject prefab;

		public void SetOrigin(Vector3 value)
		{
			origin = value;
		}
		public Vector3 GetOrigin()
		{
			return origin;
		}
		public Vector3 GetScale()
		{
			return new Vector3(scale, scale, scale);
		}
		public void Initialize(GameObject source)
		{
			prefab = source;
			Smokes.Clear();
			// Particles are created on the first Tick after this, not here.
			SetState(StateSpawn);
		}
		public void DestroyAll()
		{
			for (int i = 0; i < Smokes.Count; i++) {
				Smokes[i].Despawn();
			}
			Smokes.Clear();
		}
		public void Tick()
		{
			switch (GetState()) {
			case StateIdle:
				UpdateIdle();
				break;
			case StateSpawn:
				UpdateSpawn();
				break;
			}
		}
		public void Render()
		{
			for (int i = 0; i < Smokes.Count; i++) {
				Smokes[i].Render(origin, scale);
			}
		}
		void UpdateIdle()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}
		}
		void UpdateSpawn()
		{
			if (Phase == 0) {
				for (int i = 0; i < SmokeCount; i++) {
					Smoke smoke = new Smoke();
					smoke.Spawn(random, prefab);
					Smokes.Add(smoke);
				}
				AdvancePhase();
			} else if (Phase == 1) {
				int i;
				for (i = 0; i < SmokeCount; i++) {
					// The loops run to SmokeCount, not Smokes.Count, so they rely on phase 0
					// having added exactly that many particles to the list that Initialize
					// cleared.
					Smokes[i].Tick();
				}
				bool active = false;
				for (int j = 0; j < SmokeCount; j++) {
					if (Smokes[j].GetState() != Smoke.StateIdle) {
						active = true;
						break;
					}
				}
				// Every particle starts on the same Tick with the same durations, so all go idle
				// together, on the spawner's 1034th Tick after Initialize.
				if (active == false) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
