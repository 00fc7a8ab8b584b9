/*
 * Fades a black overlay in or out by moving its alpha through timed states. Initialize finds the
 * overlay object under a root. Begin picks a state and a duration, each Tick steps the alpha, and
 * Apply writes the root's position and a black color with the current alpha into the scene. A fade
 * to clear ends in the hold state, which keeps the last alpha. A fade to black ends in the show
 * state, which pins alpha at 1.
 */
using UnityEngine;

namespace App.Enemies
{
	class ScreenFade : StateMachine
	{
		public const int StateHold = 0;
		public const int StateShow = 1;
		public const int StateFadeToClear = 2;
		public const int StateFadeToBlack = 3;

		Vector3 position;
		float alpha;
		int duration;
		int counter;

		GameObject root;
		GameObject fade;

		public ScreenFade()
		{
		}
		public float GetAlpha()
		{
			return alpha;
		}
		public Vector3 GetPosition()
		{
			return position;
		}
		public void Initialize(GameObject target)
		{
			root = target;
			// The overlay must sit at this path under root, because Apply sets its renderer's
			// material color on every call.
			fade = root.transform.FindChild("fadepos/fade").gameObject;
		}
		/// <summary>
		/// The fade runs over frames plus one ticks, because each fade ends only once counter
		/// exceeds duration.
		/// </summary>
		public void Begin(int state, int frames)
		{
			SetState(state);
			// Every Begin puts the root back at local (0, 0, 5); Apply is what copies this to the
			// transform.
			position = new Vector3(0f, 0f, 5f);
			duration = frames;
		}
		public void Apply()
		{
			root.transform.localPosition = GetPosition();
			fade.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, GetAlpha());
		}

		public void Tick()
		{
			switch (GetState()) {
			case StateHold:
				UpdateHold();
				break;
			case StateShow:
				UpdateShow();
				break;
			case StateFadeToClear:
				UpdateFadeToClear();
				break;
			case StateFadeToBlack:
				UpdateFadeToBlack();
				break;
			}
		}
		void UpdateHold()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}
		}

		void UpdateShow()
		{
			if (Phase == 0) {
				alpha = 1f;
				AdvancePhase();
			} else if (Phase == 1) {
			}
		}

		void UpdateFadeToClear()
		{
			if (Phase == 0) {
				alpha = 1f;
				counter = 0;
				AdvancePhase();
			} else if (Phase == 1) {
				// Alpha is worked out before counter grows, so with duration 30 it steps 1, 29/30,
				// ... 0 over counter 0 to 30 and ends at exactly 0. With frames 0, RemapRange
				// returns outMin, so this fade ends in hold with alpha still 1.
				alpha = MathUtil.RemapRange(0f, duration, 1f, 0f, counter);
				counter++;
				if (counter > duration) {
					SetState(StateHold);
					UpdateHold();
				}
			}	
		}

		void UpdateFadeToBlack()
		{
			if (Phase == 0) {
				alpha = 0f;
				counter = 0;
				AdvancePhase();
			} else if (Phase == 1) {
				// With frames 0, this yields 0 for one Tick, and then show sets alpha to 1.
				alpha = MathUtil.RemapRange(0f, duration, 0f, 1f, counter);
				counter++;
				if (counter > duration) {
					// Show pins alpha at 1, so the screen stays dark after the fade.
					SetState(StateShow);
					UpdateShow();
				}
			}	
		}
	}
}
