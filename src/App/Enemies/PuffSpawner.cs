/*
 * Spawns PuffCount puffs from one prefab and ticks them as a group until all are idle. Initialize
 * stores the prefab and enters the spawn state. The next Tick creates and spawns every puff, and
 * later Ticks advance them all and return the spawner to idle once none is active. Render places
 * each puff around the shared origin.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Enemies
{
	class PuffSpawner : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateSpawn = 1;
	
		const int PuffCount = 120;
		Vector3 origin;
		float scale = 7f;
		public List<Puff> Puffs = new List<Puff>();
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
			Puffs.Clear();
			// Puffs are created on the first Tick after this, not here.
			SetState(StateSpawn);
		}
		public void DestroyAll()
		{
			for (int i = 0; i < Puffs.Count; i++) {
				Puffs[i].Despawn();
			}
			Puffs.Clear();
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
			for (int i = 0; i < Puffs.Count; i++) {
				Puffs[i].Render(origin, scale);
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
				for (int i = 0; i < PuffCount; i++) {
					Puff puff = new Puff();
					puff.Spawn(random, prefab);
					Puffs.Add(puff);
				}
				AdvancePhase();
			} else if (Phase == 1) {
				int i;
				for (i = 0; i < PuffCount; i++) {
					// The loops run to PuffCount, not Puffs.Count, so they rely on phase 0 having
					// added exactly that many puffs to the list that Initialize cleared.
					Puffs[i].Tick();
				}
				bool active = false;
				for (int j = 0; j < PuffCount; j++) {
					if (Puffs[j].GetState() != Puff.StateIdle) {
						active = true;
						break;
					}
				}
				// Every puff starts on the same Tick with the same durations, so all go idle
				// together, on the spawner's 1034th Tick after Initialize.
				if (active == false) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
