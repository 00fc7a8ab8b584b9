/*
 * Moves a wall-shaped object between a sunk height of −height and the surface at 0. The settled
 * modes place it at once, and the raising and lowering modes move it over moveFrames frames. A
 * Launch method must run first to create the object and lay it along a line; after that,
 * UpdateState moves it and UpdateTransform copies its position, size and facing onto the object
 * each frame.
 */
using UnityEngine;

namespace App.Enemies {
internal class SlidingHazard : StateMachine {
	private const int PhaseEnter = 0;
	private const int PhaseUpdate = 1;
	public const int ModeIdle = 0;
	public const int ModeLowered = 1;
	public const int ModeRaised = 2;
	public const int ModeRaising = 3;
	public const int ModeLowering = 4;
	Vector3 position;
	Vector3 direction;
	int frameCount;
	float length = 50f;
	float thickness = 5f;
	float height = 50f;	
	int moveFrames = 30;
	GameObject body ;
	public Vector3 GetPosition () {
		return position;
	}
		
	public Vector3 GetDirection () {
		return direction;
	}
	
	public Vector3 GetSize () {
		return new Vector3 (length - 0.5f, height, thickness);
	}
	
	public void LaunchAlongX (GameObject prefab, int state, float line, float from, float to) {
		body = (GameObject)Object.Instantiate (prefab);
		SetState (state);
		direction = new Vector3 (1f, 0f, 0f);
		length = to - from;
		position.x = line - thickness / 2f;
		position.z = (to + from)/ 2f;
	}

	public void LaunchAlongZ (GameObject prefab, int state, float line, float from, float to) {
		body = (GameObject)Object.Instantiate (prefab);
		SetState (state);
		direction = new Vector3 (0f, 0f, 1f);
		length = to - from;
		position.x = (to + from)/ 2f;
		position.z = line - thickness / 2f;
	}	
	public void UpdateTransform () {
		body.transform.position = GetPosition ();
		body.transform.localScale = GetSize ();
		body.transform.LookAt(GetPosition () + GetDirection ());
	}
	/// <summary>
	/// Only the two settled modes swap, and they swap at once; a hazard in Idle, Raising or
	/// Lowering is left alone.
	/// </summary>
	public void ToggleMode () {
		if (GetState () == ModeLowered) {
			SetState(ModeRaised);
		}else if (GetState () == ModeRaised) {
			SetState (ModeLowered);
		}
	}
	public void UpdateState () {
		switch (GetState()) {
		case ModeIdle:
			UpdateStateIdle ();
			break;
		case ModeLowered:
			UpdateStateLowered ();
			break;
		case ModeRaised:
			UpdateStateRaised ();
			break;
		case ModeRaising:
			UpdateStateRaising ();
			break;
		case ModeLowering:
			UpdateStateLowering ();
			break;
		}
	}
	void UpdateStateIdle () {
		if (Phase == PhaseEnter) {
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	void UpdateStateLowered () {
		if (Phase == PhaseEnter) {
			position.y =	-height;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	void UpdateStateRaised () {
		if (Phase == PhaseEnter) {
			position.y =	0f;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
		}
	}
	void UpdateStateRaising () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			position.y =	-height;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount ++;
			// On the last step frameCount is moveFrames + 1, past the remap range, but Raised's
			// enter step then sets y to exactly 0 in the same call.
			position.y = MathUtil.RemapRange (0f, moveFrames, -height, 0f, frameCount);
			if (frameCount > moveFrames) {
				SetState (ModeRaised);
				UpdateStateRaised();
			}
		}
	}
	void UpdateStateLowering () {
		if (Phase == PhaseEnter) {
			frameCount = 0;
			position.y =	0f;
			AdvancePhase();
		}else if (Phase == PhaseUpdate) {
			frameCount ++;
			position.y = MathUtil.RemapRange (0f, moveFrames, 0f, -height, frameCount);
			if (frameCount > moveFrames) {
				SetState (ModeLowered);
				UpdateStateLowered();
			}
		}
	}
}
}
