/*
 * Spawns SparkleCount sparkles from one prefab, ticks them as a group, and drops to idle once all
 * are idle. Initialize stores the prefab and enters the spawn state, and the next Tick creates
 * every sparkle. Render places each sparkle around the shared origin at the spawner's scale, and
 * DestroyAll removes every instance and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Enemies
{
	class SparkleSpawner : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateSpawn = 1;
	
		const int SparkleCount = 30;
		Vector3 origin;
		float scale = 3f;
		public List<Sparkle> Sparkles = new List<Sparkle>();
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
			Sparkles.Clear();
			// Sparkles are created on the first Tick after this, not here.
			SetState(StateSpawn);
		}
		public void DestroyAll()
		{
			for (int i = 0; i < Sparkles.Count; i++) {
				Sparkles[i].Despawn();
			}
			Sparkles.Clear();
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
			for (int i = 0; i < Sparkles.Count; i++) {
				Sparkles[i].Render(origin, scale);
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
				for (int i = 0; i < SparkleCount; i++) {
					Sparkle sparkle = new Sparkle();
					sparkle.Spawn(random, prefab);
					Sparkles.Add(sparkle);
				}
				AdvancePhase();
			} else if (Phase == 1) {
				int i;
				for (i = 0; i < SparkleCount; i++) {
					// The loops run to SparkleCount, not Sparkles.Count, so they rely on phase 0
					// having added exactly that many sparkles to the list that Initialize cleared.
					Sparkles[i].Tick();
				}
				bool active = false;
				for (int j = 0; j < SparkleCount; j++) {
					if (Sparkles[j].GetState() != Sparkle.StateIdle) {
						active = true;
						break;
					}
				}
				// Every sparkle starts on the same Tick with the same durations, so all go idle
				// together, on the spawner's 44th Tick after Initialize.
				if (active == false) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
