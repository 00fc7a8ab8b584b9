/*
 * Hosts the title screen. Awake sets up the TitleScene and clears input. Each Update that comes
 * more than 16 ms after the last step polls the keys, runs UpdateTitle and Finish, and loads the
 * stage on StepPlay or quits on StepQuit.
 */
using UnityEngine;
using System.Runtime.InteropServices;   //DllImport使用

public class ScnTitle: MonoBehaviour
{
	private uint lastTime;
	private uint currentTime;
	
	//時間を与える(参考)
	[DllImport("winmm.dll", EntryPoint="timeGetTime")]
	public static extern uint GetTime();
	
	[DllImport("winmm.dll", EntryPoint="timeBeginPeriod")]
	public static extern uint BeginPeriod(uint uMilliseconds);

	[DllImport("winmm.dll", EntryPoint="timeEndPeriod")]
	public static extern uint EndPeriod(uint uMilliseconds);
	
	//C#の継承のために、インスタンスにする必要あり。

	private App.Enemies.TitleScene titleScene = new App.Enemies.TitleScene();	//タイトルシーンのｸﾗｽのｲﾝｽﾀﾝｽ
	private App.Enemies.InputReader input = new App.Enemies.InputReader();

	void Awake()
	{
		// Unlike the other scenes, no tick runs in Awake, so the first UpdateTitle is the one that
		// handles StepStart.
		this.titleScene.Initialize();	//初期化

		//軸移動
		this.input.ClearStates();
		
		//時間initialize
		BeginPeriod(1);
		this.lastTime = GetTime();
	}
	
	void OnDestroy()
	{
		EndPeriod(1);
	}

	void Update()
	{
		this.currentTime = GetTime();	//現在時間
		if(currentTime - lastTime > 16)
		{
			//軸移動
			this.input.PollKeys();
			this.titleScene.UpdateTitle(this.input);

			//*** 遷移判定 ***
			if(titleScene.GetState() == App.Enemies.TitleScene.StepPlay)
			{
				Application.LoadLevel("Stage");	//ステージへ
			}
			else if(titleScene.GetState() == App.Enemies.TitleScene.StepQuit)
			{
				// Application.Quit has no effect when the game runs inside the Unity editor.
				Application.Quit();		//終了
			}
			
			this.titleScene.Finish();
		
			//時間initialize
			lastTime = GetTime();
		}
	}
}
