/*
 * Spawns SparkCount sparks from one prefab, ticks them as a group, and drops to idle once all are
 * idle. Initialize stores the prefab and enters the spawn state, and the next Tick creates every
 * spark. Render places each spark around the shared origin and turns it toward the look target.
 */
using UnityEngine;
using System.Collections.Generic;

namespace App.Enemies
{
	class SparkSpawner : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateSpawn = 1;
	
		const int SparkCount = 10;
		Vector3 origin;
		float scale = 3f;
		public List<Spark> Sparks = new List<Spark>();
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
			Sparks.Clear();
			// Sparks are created on the first Tick after this, not here.
			SetState(StateSpawn);
		}
		public void DestroyAll()
		{
			for (int i = 0; i < Sparks.Count; i++) {
				Sparks[i].Despawn();
			}
			Sparks.Clear();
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
			for (int i = 0; i < Sparks.Count; i++) {
				Sparks[i].Render(origin, scale, lookTarget);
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
				for (int i = 0; i < SparkCount; i++) {
					Spark spark = new Spark();
					spark.Spawn(random, prefab);
					Sparks.Add(spark);
				}
				AdvancePhase();
			} else if (Phase == 1) {
				int i;
				for (i = 0; i < SparkCount; i++) {
					// The loops run to SparkCount, not Sparks.Count, so they rely on phase 0
					// having added exactly that many sparks to the list that Initialize cleared.
					Sparks[i].Tick();
				}
				bool active = false;
				for (int j = 0; j < SparkCount; j++) {
					if (Sparks[j].GetState() != Spark.StateIdle) {
						active = true;
						break;
					}
				}
				// Every spark starts on the same Tick with the same durations, so all go idle
				// together, on the spawner's 27th Tick after Initialize.
				if (active == false) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
