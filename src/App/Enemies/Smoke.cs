/*
 * A slow, long-lived particle that owns one instance of a prefab and drifts it away from its
 * spawner's origin. Spawn creates the instance and enters the move state. Tick steps position by a
 * small random velocity for moveDuration Ticks, then counts through a fade state, then idles for
 * good. Render copies position and scale onto the instance.
 */
using UnityEngine;

namespace App.Enemies
{
	class Smoke : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateMove = 1;
		public const int StateFade = 2;
	
		Vector3 position, velocity;
		float spread = 0.3f;
		int counter;
		int moveDuration = 1000;
		int fadeDuration = 30;
		System.Random random;
		GameObject instance;
		float size = 0.5f;

		public Smoke()
		{
		}
		public Vector3 GetPosition()
		{
			return position;
		}
		public Vector3 GetScale()
		{
			return new Vector3(size, size, size);
		}
		public void Spawn(System.Random rng, GameObject prefab)
		{
			instance = (GameObject)GameObject.Instantiate(prefab);
			random = rng;
			SetState(StateMove);
		}
		public void Despawn()
		{
			GameObject.Destroy(instance);
		}
		public void Tick()
		{
			switch (GetState()) {
			case StateIdle:
				UpdateIdle();
				break;
			case StateMove:
				UpdateMove();
				break;
			case StateFade:
				UpdateFade();
				break;
			}
		}
		public void Render(Vector3 origin, float scale)
		{
			instance.transform.position = GetPosition() + origin;
			// size 0.5 times the spawner's scale of 7 gives each instance a scale of 3.5. The
			// spawner's scale does not change the distance drifted.
			instance.transform.localScale = GetScale() * scale;
		}
		public void UpdateIdle()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}
		}
		public void UpdateMove()
		{
			if (Phase == 0) {
				counter = 0;
				position = new Vector3(0f, 0f, 0f);
				// Each component is uniform in [-0.3, 0.3): NextDouble in [0, 1) times 2*spread,
				// minus spread. It is drawn once, on the first Tick after Spawn.
				velocity = new Vector3(2f*spread*(float)random.NextDouble() - spread, 2f*spread*(float)random.NextDouble() - spread, 2f*spread*(float)random.NextDouble() - spread);
				AdvancePhase();
			} else if (Phase == 1) {
				position += velocity;
				counter++;
				if (counter > moveDuration) {
					SetState(StateFade);
					UpdateFade();
				}
			}
		}
		public void UpdateFade()
		{
			if (Phase == 0) {
				counter = 0;
				AdvancePhase();
			} else if (Phase == 1) {
				counter++;
				// Counting from Spawn, smoke goes idle on Tick moveDuration + fadeDuration + 3 =
				// 1033: one Tick picks the velocity, 1001 Ticks move it, and the fade count
				// reaches 31 after that.
				if (counter > fadeDuration) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
