using System.Linq;
using App.Enemies;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules the jobs rest on: input edges, fades, the range map, the player's moves and the
	/// camera blend.
	/// </summary>
	public class RuleTests
	{
		public RuleTests()
		{
			Host.NewScene();
		}

		[Fact]
		public void KeysArePressedAndReleasedOnlyOnTheirEdge()
		{
			InputReader input = new InputReader();
			input.ClearStates();
			// Each edge lasts one poll: the first poll with X held is a press and a hold, the
			// second only a hold, the first after letting go a release, and the next nothing.
			Host.Hold(KeyCode.X);
			input.PollKeys();
			Assert.True(input.IsPressed(input.ButtonX) && input.IsHeld(input.ButtonX));
			input.PollKeys();
			Assert.False(input.IsPressed(input.ButtonX));
			Assert.True(input.IsHeld(input.ButtonX));
			Assert.False(input.IsReleased(input.ButtonX));
			Host.Hold();
			input.PollKeys();
			Assert.True(input.IsReleased(input.ButtonX));
			Assert.False(input.IsHeld(input.ButtonX));
			input.PollKeys();
			Assert.False(input.IsReleased(input.ButtonX));
		}

		[Theory]
		[InlineData(2, 1f, 0f, 0)]
		[InlineData(3, 0f, 1f, 1)]
		public void FadeRunsItsFramesAndSettles(int kind, float from, float to, int settled)
		{
			ScreenFade fade = new ScreenFade();
			fade.Initialize(GameObject.Find("FadeObj"));
			// Kind 2 takes alpha from 1 to 0 and settles in state 0, kind 3 from 0 to 1 and
			// settles in 1: tick one shows the start alpha, ticks two to eleven stay unsettled,
			// and tick twelve shows the end alpha.
			fade.Begin(kind, 10);
			fade.Tick();
			Assert.Equal(from, fade.GetAlpha());
			for (int tick = 0; tick < 10; tick++) {
				fade.Tick();
				Assert.NotEqual(settled, fade.GetState());
			}
			fade.Tick();
			Assert.Equal(to, fade.GetAlpha());
			Assert.Equal(settled, fade.GetState());
		}

		[Fact]
		public void RemapRangeMapsAndGuardsAnEmptyRange()
		{
			// 5 is half of 0..10, so half of 0..50 gives 25; 15 is half of 10..20, so 1 + 0.5 * -3
			// gives -0.5; an input range of zero or negative width gives the output start, 7.
			Assert.Equal(25f, MathUtil.RemapRange(0f, 10f, 0f, 50f, 5f));
			Assert.Equal(-0.5f, MathUtil.RemapRange(10f, 20f, 1f, -2f, 15f));
			Assert.Equal(7f, MathUtil.RemapRange(5f, 5f, 7f, 9f, 5f));
			Assert.Equal(7f, MathUtil.RemapRange(6f, 5f, 7f, 9f, 5f));
		}

		static PlayerController NewPlayer()
		{
			PlayerController player = new PlayerController();
			player.Initialize(GameObject.Find("PlayerObj"), GameObject.Find("KageObj"));
			return player;
		}

		static void Run(PlayerController player, InputReader input, int ticks)
		{
			for (int tick = 0; tick < ticks; tick++) {
				input.PollKeys();
				player.Tick(input);
			}
		}

		[Fact]
		public void DiagonalWalksAtWalkSpeed()
		{
			PlayerController player = NewPlayer();
			InputReader input = new InputReader();
			Host.Hold(KeyCode.UpArrow, KeyCode.RightArrow);
			Run(player, input, 1);
			Run(player, input, 10);
			// Eleven ticks with both arrows held end 30 units out on the 45 degree line, about
			// 21.21 on each of x and z.
			Assert.Equal(30f, player.GetPosition().magnitude, 3);
			Assert.Equal(player.GetPosition().x, player.GetPosition().z, 3);
		}

		[Fact]
		public void ShotRecoilsAgainstTheFacingThenDownsAndGetsUp()
		{
			PlayerController player = NewPlayer();
			InputReader input = new InputReader();
			player.SetState(PlayerController.ShootState);
			Run(player, input, 15);
			Assert.True(player.GetPosition().x < -10f);
			Run(player, input, 100);
			Assert.Equal(new[] { "Se_p_down", "Se_p_oki" }, Host.Sounds());
			Assert.Equal(PlayerController.IdleState, player.GetState());
		}

		[Fact]
		public void ThirdHurtLeavesThePlayerStandingHidden()
		{
			PlayerController player = NewPlayer();
			InputReader input = new InputReader();
			player.SetAttackDirection(new Vector3(-1f, 0f, 0f));
			for (int hurt = 0; hurt < 3; hurt++) {
				player.SetState(PlayerController.HurtState);
				Run(player, input, 40);
			}
			Assert.Equal(3, Host.Sounds().Count(s => s == "Se_p_dame"));
			Assert.Equal(2, Host.Sounds().Count(s => s == "Se_p_down"));
			Assert.Equal(PlayerController.StandState, player.GetState());
			Assert.False(Host.Object("PlayerObj").gameObject.active);
		}

		[Fact]
		public void BlendReachesTheLowViewAndFollowsLow()
		{
			CameraPath path = new CameraPath();
			GameObject camera = GameObject.Find("Main Camera");
			Vector3 target = new Vector3(100f, 0f, 50f);
			path.SetState(CameraPath.ModeBlend);
			path.Tick();
			path.PositionCamera(camera, target);
			// With the target at (100, 0, 50), one blend tick puts the camera at x 120, and 32
			// ticks reach the low follow view at the target plus (0, 40, -90).
			Assert.Equal(120f, camera.transform.position.x, 3);
			for (int tick = 0; tick < 31; tick++) {
				path.Tick();
				path.PositionCamera(camera, target);
			}
			Assert.Equal(CameraPath.ModeFollowLow, path.GetState());
			Vector3 at = camera.transform.position;
			Assert.Equal((100f, 40f, -40f), (at.x, at.y, at.z));
		}
	}
}
