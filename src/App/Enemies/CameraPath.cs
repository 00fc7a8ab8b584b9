/*
 * Moves a camera around a target point with a small state machine. Tick advances the current
 * mode's counter or angle by one step. PositionCamera then reads the mode and those values to
 * place and aim the camera relative to the target passed in. There are two fixed poses: one offset
 * by (20, 40, -90) from the target and one by (0, 40, -90), each aimed 30 units below itself. The
 * blend modes move between these poses over blendDuration ticks and then hand off to a fixed mode
 * by themselves, and the orbit mode circles the target without end. A new instance starts in
 * ModeNone, which PositionCamera ignores, so Restart or SetState must come first.
 */
using UnityEngine;

namespace App.Enemies
{
	class CameraPath : StateMachine
	{
		/// <summary>
		/// Mode numbers are the State values of the base machine, and Tick and PositionCamera both
		/// switch on them.
		/// </summary>
		public const int ModeNone = 0;
		public const int ModeFollowHigh = 1;
		public const int ModeFollowLow = 2;
		public const int ModeBlend = 3;
		public const int ModeBlendAlt = 4;
		public const int ModeSideBlend = 5;
		public const int ModeSideBlendAlt = 6;
		public const int ModeOrbit = 7;
	
		/// <summary>
		/// Tick count inside a blend mode. Phase 0 resets it, and while a blend mode is current
		/// PositionCamera sees it in the range 0 to blendDuration.
		/// </summary>
		int counter;
		/// <summary>
		/// A blend mode changes on the blendDuration + 2nd Tick after it is entered: one Tick
		/// resets counter, counts 1 to 30 stay in the mode, and the count of 31 switches.
		/// </summary>
		int blendDuration = 30;
		/// <summary>
		/// Current orbit angle in degrees. It is converted to radians only when the orbit position
		/// is computed.
		/// </summary>
		float angle;
		/// <summary>
		/// Only this class can assign these private fields, and nothing here sets angleStart, so
		/// the orbit starts and wraps at 0 degrees. angleMax is the wrap point.
		/// </summary>
		float angleStart;
		float angleStep = 1f;
		float angleMax = 360;
		/// <summary>
		/// With orbitHeight equal to lookHeight, the orbiting camera looks level at the target.
		/// </summary>
		float orbitRadius = 14f;
		float orbitHeight = 3f;
		float lookHeight = 3f;

		public CameraPath()
		{
		}

		/// <summary>
		/// Only the mode and the counter or angle left by the last Tick are read, so call Tick
		/// first if the pose should show this frame's step. A mode with no case here, such as
		/// ModeNone, leaves the camera where it was. Offsets are added to copies of target, because
		/// Vector3 is a value type.
		/// </summary>
		public void PositionCamera(GameObject cameraObject, Vector3 target)
		{
			switch (GetState()) {
			case ModeFollowHigh:
				Vector3 highPos, highTarget;
				// FollowHigh pose: the camera sits at target + (20, 40, -90) and aims at target +
				// (20, 10, 0), 90 units back on z and 30 units above the look point.
				highPos = target;
				highPos.x += 20f;
				highPos.z -= 90f;
				highPos.y += 40;
				highTarget = target;
				highTarget.x += 20f;
				highTarget.y += 10f;
				cameraObject.transform.position = highPos;
				// LookAt with world up keeps the camera's roll level.
				cameraObject.transform.LookAt(highTarget, new Vector3(0f, 1f, 0f));
				break;
			case ModeFollowLow:
				Vector3 lowPos, lowTarget;
				// FollowLow pose: the same as FollowHigh without the 20 unit x offset, so the two
				// poses differ only in x.
				lowPos = target;
				lowPos.z -= 90f;
				lowPos.y += 40;
				lowTarget = target;
				lowTarget.y += 10f;
				cameraObject.transform.position = lowPos;
				cameraObject.transform.LookAt(lowTarget, new Vector3(0f, 1f, 0f));
				break;
			case ModeBlend:
				Vector3 fromPos, fromTarget, toPos, toTarget;
				// The from pose is FollowHigh and the to pose is FollowLow, so this blend slides
				// the camera and its look point from x + 20 to x + 0.
				fromPos = target;
				fromPos.x += 20f;
				fromPos.z -= 90f;
				fromPos.y += 40;
				fromTarget = target;
				fromTarget.x += 20f;
				fromTarget.y += 10f;
				toPos = target;
				toPos.z -= 90f;
				toPos.y += 40;
				toTarget = target;
				toTarget.y += 10f;
				Vector3 blendPos;
				// Each component maps counter from 0..blendDuration onto from..to. At counter 15
				// of 30, the x offset is 20 + (0 - 20) / 30 * 15 = 10. RemapRange does not clamp,
				// and the pose stays between the two ends only because UpdateBlend leaves the mode
				// before counter passes blendDuration.
				blendPos.x = MathUtil.RemapRange(0f, blendDuration, fromPos.x, toPos.x, counter);
				blendPos.y = MathUtil.RemapRange(0f, blendDuration, fromPos.y, toPos.y, counter);
				blendPos.z = MathUtil.RemapRange(0f, blendDuration, fromPos.z, toPos.z, counter);
				Vector3 blendTarget;
				blendTarget.x = MathUtil.RemapRange(0f, blendDuration, fromTarget.x, toTarget.x, counter);
				blendTarget.y = MathUtil.RemapRange(0f, blendDuration, fromTarget.y, toTarget.y, counter);
				blendTarget.z = MathUtil.RemapRange(0f, blendDuration, fromTarget.z, toTarget.z, counter);
				cameraObject.transform.position = blendPos;
				cameraObject.transform.LookAt(blendTarget, new Vector3(0f, 1f, 0f));
				break;
			case ModeBlendAlt:
				Vector3 altHighPos, altHighTarget, altLowPos, altLowTarget;
				altHighPos = target;
				altHighPos.x += 20f;
				altHighPos.z -= 90f;
				altHighPos.y += 40;
				altHighTarget = target;
				altHighTarget.x += 20f;
				altHighTarget.y += 10f;
				altLowPos = target;
				altLowPos.z -= 90f;
				altLowPos.y += 40;
				altLowTarget = target;
				altLowTarget.y += 10f;
				Vector3 altBlendPos;
				// The reverse of ModeBlend: it starts at the FollowLow pose and ends at the
				// FollowHigh pose, which matches the switch to ModeFollowHigh in UpdateBlendAlt.
				altBlendPos.x = MathUtil.RemapRange(0f, blendDuration, altLowPos.x, altHighPos.x, counter);
				altBlendPos.y = MathUtil.RemapRange(0f, blendDuration, altLowPos.y, altHighPos.y, counter);
				altBlendPos.z = MathUtil.RemapRange(0f, blendDuration, altLowPos.z, altHighPos.z, counter);
				Vector3 altBlendTarget;
				altBlendTarget.x = MathUtil.RemapRange(0f, blendDuration, altLowTarget.x, altHighTarget.x, counter);
				altBlendTarget.y = MathUtil.RemapRange(0f, blendDuration, altLowTarget.y, altHighTarget.y, counter);
				altBlendTarget.z = MathUtil.RemapRange(0f, blendDuration, altLowTarget.z, altHighTarget.z, counter);
				cameraObject.transform.position = altBlendPos;
				cameraObject.transform.LookAt(altBlendTarget, new Vector3(0f, 1f, 0f));
				break;
			case ModeSideBlend:
				Vector3 sidePos, sideTarget;
				// ModeSideBlend holds the same fixed pose as ModeFollowLow and does not read
				// counter.
				sidePos = target;
				sidePos.z -= 90f;
				sidePos.y += 40;
				sideTarget = target;
				sideTarget.y += 10f;
				cameraObject.transform.position = sidePos;
				cameraObject.transform.LookAt(sideTarget, new Vector3(0f, 1f, 0f));
				break;
			case ModeSideBlendAlt:
				Vector3 sideHighPos, sideHighTarget, sideLowPos, sideLowTarget;
				sideHighPos = target;
				sideHighPos.x += 20f;
				sideHighPos.z -= 90f;
				sideHighPos.y += 40;
				sideHighTarget = target;
				sideHighTarget.x += 20f;
				sideHighTarget.y += 10f;
				sideLowPos = target;
				sideLowPos.z -= 90f;
				sideLowPos.y += 40;
				sideLowTarget = target;
				sideLowTarget.y += 10f;
				Vector3 sideBlendPos;
				// Blends from the FollowHigh pose to the FollowLow pose, as ModeBlend does.
				// UpdateSideBlendAlt then hands off to ModeSideBlend, whose pose is this blend's
				// end pose.
				sideBlendPos.x = MathUtil.RemapRange(0f, blendDuration, sideHighPos.x, sideLowPos.x, counter);
				sideBlendPos.y = MathUtil.RemapRange(0f, blendDuration, sideHighPos.y, sideLowPos.y, counter);
				sideBlendPos.z = MathUtil.RemapRange(0f, blendDuration, sideHighPos.z, sideLowPos.z, counter);
				Vector3 sideBlendTarget;
				sideBlendTarget.x = MathUtil.RemapRange(0f, blendDuration, sideHighTarget.x, sideLowTarget.x, counter);
				sideBlendTarget.y = MathUtil.RemapRange(0f, blendDuration, sideHighTarget.y, sideLowTarget.y, counter);
				sideBlendTarget.z = MathUtil.RemapRange(0f, blendDuration, sideHighTarget.z, sideLowTarget.z, counter);
				cameraObject.transform.position = sideBlendPos;
				cameraObject.transform.LookAt(sideBlendTarget, new Vector3(0f, 1f, 0f));
				break;
			case ModeOrbit:
				Vector3 orbitTarget, orbitPos;
				// The camera moves on a horizontal circle of radius orbitRadius at height
				// orbitHeight. At angle 0 it sits at target + (0, 3, 14). At 90 degrees, sin gives
				// 1 and cos gives 0, so it sits at target + (14, 3, 0), which means a growing
				// angle moves it from +z toward +x.
				orbitTarget = target;
				orbitTarget.y += lookHeight;
				orbitPos = target;
				orbitPos.y += orbitHeight;
				orbitPos.x += orbitRadius * Mathf.Sin(MathUtil.DegreesToRadians(angle));
				orbitPos.z += orbitRadius * Mathf.Cos(MathUtil.DegreesToRadians(angle));
				cameraObject.transform.position = orbitPos;
				cameraObject.transform.LookAt(orbitTarget, new Vector3(0f, 1f, 0f));
				break;
			}
		}

		/// <summary>
		/// SetState puts the path in ModeFollowHigh and sets Phase to 0, so the next Tick runs that
		/// mode's first step.
		/// </summary>
		public void Restart()
		{
			SetState(ModeFollowHigh);
		}
		/// <summary>
		/// Call once per frame. In the fixed modes this only moves Phase from 0 to 1. Blends count
		/// and hand off, and the orbit steps its angle.
		/// </summary>
		public void Tick()
		{
			switch (GetState()) {
			case ModeNone:
				UpdateNone();
				break;
			case ModeFollowHigh:
				UpdateFollowHigh();
				break;
			case ModeFollowLow:
				UpdateFollowLow();
				break;
			case ModeBlend:
				UpdateBlend();
				break;
			case ModeBlendAlt:
				UpdateBlendAlt();
				break;
			case ModeSideBlend:
				UpdateSideBlend();
				break;
			case ModeSideBlendAlt:
				UpdateSideBlendAlt();
				break;
			case ModeOrbit:
				UpdateOrbit();
				break;
			}
		}
		void UpdateNone()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}
		}
		void UpdateFollowHigh()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}	
		}
		void UpdateFollowLow()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}	
		}
		/// <summary>
		/// Phase 0 clears counter on the first Tick in the mode, so every blend starts from its
		/// first pose whatever an earlier blend left behind.
		/// </summary>
		void UpdateBlend()
		{
			if (Phase == 0) {
				counter = 0;
				AdvancePhase();
			} else if (Phase == 1) {
				counter++;
				// On count 31 the mode becomes ModeFollowLow, and its phase 0 runs in the same
				// Tick, so Phase is already 1 on the next call. The blend's end pose equals
				// FollowLow, so the camera does not jump at the switch.
				if (counter > blendDuration) {
					SetState(ModeFollowLow);
					UpdateFollowLow();
				}
			}	
		}
		void UpdateBlendAlt()
		{
			if (Phase == 0) {
				counter = 0;
				AdvancePhase();
			} else if (Phase == 1) {
				counter++;
				// Same handoff as UpdateBlend, but it ends in ModeFollowHigh, whose pose equals
				// this blend's end pose.
				if (counter > blendDuration) {
					SetState(ModeFollowHigh);
					UpdateFollowHigh();
				}
			}	
		}
		void UpdateSideBlend()
		{
			if (Phase == 0) {
				AdvancePhase();
			} else if (Phase == 1) {
			}	
		}
		void UpdateSideBlendAlt()
		{
			if (Phase == 0) {
				counter = 0;
				AdvancePhase();
			} else if (Phase == 1) {
				counter++;
				// Ends in ModeSideBlend, whose fixed pose equals the end pose of this blend.
				if (counter > blendDuration) {
					SetState(ModeSideBlend);
					UpdateSideBlend();
				}
			}	
		}
		public void UpdateOrbit()
		{
			if (Phase == 0) {
				// Entering the orbit always snaps the angle back to angleStart.
				angle = angleStart;
				AdvancePhase();
			} else if (Phase == 1) {
				// One angleStep per Tick. With the defaults the angle runs 1, 2, ... 360, and the
				// step that would reach 361 sets it back to angleStart.
				angle += angleStep;
				if (angle > angleMax) {
					angle = angleStart;
				}
			}	
		}
	}
}
