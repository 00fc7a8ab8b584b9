/*
 * A particle that owns one instance of a prefab and flies it in a random straight line from its
 * spawner's origin. Spawn creates the instance and enters the move state. Tick steps position by a
 * fixed velocity for moveDuration Ticks, then counts through a fade state, then idles for good.
 * Render copies position and scale onto the instance.
 */
using UnityEngine;

namespace App.Enemies
{
	class Sparkle : StateMachine
	{
		public const int StateIdle = 0;
		public const int StateMove = 1;
		public const int StateFade = 2;
	
		Vector3 position, velocity;
		float spread = 1f;
		int counter;
		int moveDuration = 30;
		int fadeDuration = 10;
		System.Random random;
		GameObject instance;
		float size = 1f;

		public Sparkle()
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
			// The spawner's scale enlarges the instance but not the distance flown, since position
			// is added to origin unscaled.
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
				// Each component is uniform in [-spread, spread): NextDouble in [0, 1) times
				// 2*spread, minus spread. It is drawn once, on the first Tick after Spawn.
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
				// Counting from Spawn, a sparkle goes idle on Tick moveDuration + fadeDuration + 3
				// = 43: one Tick picks the velocity, 31 Ticks move it, and the fade count reaches
				// 11 after that.
				if (counter > fadeDuration) {
					SetState(StateIdle);
					UpdateIdle();
				}
			}
		}
	}
}
