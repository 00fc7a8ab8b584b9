/*
 * Spawns ShardCount shards from one prefab, ticks them as a group, and drops to idle once all are
 * idle. Initialize stores the prefab and enters the spawn state, and the next Tick creates every
 * shard. Render places each shard around the shared origin and turns it toward the look target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Enemies
{
	class ShardSpawner : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateSpawn = 1;
	
		const int ShardCount = 10;
		Vector3 origin;
		float scale = 3f;
		public List<Shard> Shards = new List<Shard>();
		System.Random random = new System.Random();
		GameObject prefab;

		public void SetOrigin(Vector3 value)
		{
			origin = value;
		}
		public float GetScale()
		{
			return scale;
		}
		public Vector3 GetOrigin()
		{
			return origin;
		}
		public void Initialize(GameObject source)
		{
			prefab = source;
			Shards.Clear();
			// Shards are created on the first Tick after this, not here.
			SetState(StateSpawn);
		}
		public void DestroyAll()
		{
			for (int i = 0; i < Shards.Count; i++) {
				Shards[i].Despawn();
			}
			Shards.Clear();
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
		public void Render(Vector3 lookTarget)
		{
			for (int i = 0; i < Shards.Count; i++) {
				Shards[i].Render(origin, scale, lookTarget);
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
				for (int i = 0; i < ShardCount; i++) {
					Shard shard = new Shard();
					shard.Spawn(random, prefab);
					Shards.Add(shard);
				}
				AdvancePhase();
			} else if (Phase == 1) {
				int i;
				for (i = 0; i < ShardCount; i++) {
					// The loops run to ShardCount, not Shards.Count, so they rely on phase 0
					// having added exactly that many shards to the list that Initialize cleared.
					Shards[i].Tick();
				}
				bool active = false;
				for (int j = 0; j < ShardCount; j++) {
					if (Shards[j].GetState() != Shard.StateIdle) {
						active = true;
						break;
					}
				}
				// Every shard starts on the same Tick with the same durations, so all go idle
				// together, on the spawner's 27th Tick after Initialize.
				if (active == false) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
