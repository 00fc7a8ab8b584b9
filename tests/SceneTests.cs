/*
 * Runs each scene flow as its scene script would, with one setup and then a tick and render per
 * pass and keys held through Host, and checks positions, the fade's alpha and the order of printed
 * sounds. The last test drives Player.Main with a key script on a replaced standard input.
 */
using System;
using System.IO;
using System.Reflection;
using App.Enemies;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The Maker, Title and End scenes and the rotating map, each joined as its scene script joins
	/// it, and one key script through the player itself.
	/// </summary>
	public class SceneTests
	{
		public SceneTests()
		{
			Host.NewScene();
		}

		static float FadeAlpha()
		{
			// The path FadeObj/fadepos/fade is made blank where missing, and so is its Renderer,
			// so an alpha never set reads 0.
			return Host.Object("FadeObj").FindChild("fadepos/fade").gameObject.GetComponent<Renderer>().material.color.a;
		}

		[Fact]
		public void MakerLogoFliesInAndFadesOutToState0()
		{
			MakerFlow maker = new MakerFlow();
			maker.Setup();
			float farthest = 0f;
			for (int tick = 0; tick < 1000 && maker.GetState() != 0; tick++) {
				maker.Tick();
				maker.Render();
				farthest = Math.Max(farthest, Host.Object("MakerObj").position.x);
			}
			Assert.Equal(0, maker.GetState());
			Assert.InRange(farthest, 250f, 300f);
			Assert.Equal(0f, Host.Object("MakerObj").position.x);
			Assert.Equal(1f, FadeAlpha());
		}

		/// <summary>
		/// Runs the title as ScnTitle does until it leaves, tapping the keys one by one once the
		/// opening fade is over.
		/// </summary>
		static TitleScene RunTitle(params KeyCode[] taps)
		{
			TitleScene title = new TitleScene();
			InputReader input = new InputReader();
			title.Initialize();
			input.ClearStates();
			for (int tick = 0; tick < 200 && title.GetState() < 4; tick++) {
				// Taps start at tick 40, one every second tick with an empty tick between, so each
				// key is a fresh press: taps (DownArrow, C) hold DownArrow at tick 40 and C at
				// tick 42.
				int tap = tick - 40;
				if (tap >= 0 && tap % 2 == 0 && tap / 2 < taps.Length) {
					Host.Hold(taps[tap / 2]);
				} else {
					Host.Hold();
				}
				input.PollKeys();
				title.UpdateTitle(input);
				title.Finish();
			}
			return title;
		}

		[Fact]
		public void TitleCursorChoosesPlayOrExit()
		{
			Assert.Equal(4, RunTitle(KeyCode.C).GetState());
			Assert.Equal(new[] { "BgmTitle", "Se_curon" }, Host.Sounds());
			Assert.Equal(-3.8f, Host.Object("AxisObj").position.y);
			Host.NewScene();
			Assert.Equal(5, RunTitle(KeyCode.DownArrow, KeyCode.C).GetState());
			Assert.Equal(new[] { "BgmTitle", "Se_cursel", "Se_curon" }, Host.Sounds());
			Assert.Equal(-7.6f, Host.Object("AxisObj").position.y);
			Assert.Equal(1f, FadeAlpha());
		}

		[Fact]
		public void EndingWaitsForTheFadeThenCLeavesForState0()
		{
			StageManager ending = new StageManager();
			InputReader input = new InputReader();
			ending.Setup();
			input.ClearStates();
			ending.Tick(input);
			ending.Render();
			for (int tick = 0; tick < 200 && ending.GetState() != 0; tick++) {
				// C is held every other tick from the start; by tick 20 only BgmEnd has played, so
				// no C press before then has sounded Se_curon.
				Host.Hold(tick % 2 == 0 ? KeyCode.C : KeyCode.X);
				if (tick == 20) {
					Assert.Equal(new[] { "BgmEnd" }, Host.Sounds());
				}
				input.PollKeys();
				ending.Tick(input);
				ending.Render();
			}
			Assert.Equal(0, ending.GetState());
			Assert.Equal(new[] { "BgmEnd", "Se_curon" }, Host.Sounds());
			Assert.Equal(1f, FadeAlpha());
		}

		[Fact]
		public void MapTurnsAThirdOfADegreeEachFrame()
		{
			MyMapr map = GameObject.Find("MyMapr").GetComponent<MyMapr>();
			// Update is private, so it is called by reflection as Player.Call does; ten calls
			// giving 3 degrees make 0.3 per call.
			MethodInfo update = typeof(MyMapr).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
			for (int frame = 0; frame < 10; frame++) {
				update.Invoke(map, null);
			}
			Assert.Equal(3f, map.transform.eulerAngles.y, 3);
		}

		[Fact]
		public void PlayerRunsAKeyScriptFromMakerToQuit()
		{
			// Frames: 200 with no keys, one with DownArrow, two empty to release it, one with C,
			// then 60; the test expects Maker to reach Title and the title choice to quit.
			Console.SetIn(new StringReader("200\n1 DownArrow\n2\n1 C\n60\n"));
			Player.Main(new string[0]);
			string printed = Host.Printed();
			Assert.Contains("scene Maker\nscene Title\nsound BgmTitle\nsound Se_cursel\nsound Se_curon\nquit\n", printed.Replace("\r", ""));
		}
	}
}
