/*
 * Runs the end scene: a StageManager is stepped from Unity's Update no more often than once every
 * 17 ms, and the game returns to the title when the manager reaches StartState.
 */
using UnityEngine;
using System.Runtime.InteropServices;   //DllImport使用

public class ScnEnd : MonoBehaviour
{
    private uint lastTime;
    private uint currentTime;

    //時間を与える(参考)
    [DllImport("winmm.dll", EntryPoint = "timeGetTime")]
    public static extern uint GetTime();

    [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
    public static extern uint BeginPeriod(uint uMilliseconds);

    [DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
    public static extern uint EndPeriod(uint uMilliseconds);

    //C#の継承のために、インスタンスにする必要あり。

    private App.Enemies.StageManager stageManager = new App.Enemies.StageManager();    //ステージシーンのｸﾗｽのｲﾝｽﾀﾝｽ
    private App.Enemies.InputReader input = new App.Enemies.InputReader();

    void Awake()
    {
        this.stageManager.Setup();  //初期化

        //軸移動
        this.input.ClearStates();
        this.stageManager.Tick(this.input);

        this.stageManager.Render();

        //時間initialize
        BeginPeriod(1);
        // timeBeginPeriod(1) sets the system timer resolution to 1 ms, so timeGetTime is fine
        // enough for the 16 ms check; OnDestroy undoes it with the matching timeEndPeriod(1).
        this.lastTime = GetTime();
    }

    void OnDestroy()
    {
        EndPeriod(1);
    }

    void Update()
    {
        this.currentTime = GetTime();    //現在時間
        // A step runs only when more than 16 ms have passed, and the unsigned subtraction still
        // gives the right gap when the millisecond counter wraps.
        if (currentTime - lastTime > 16)
        {
            //軸移動
            this.input.PollKeys();
            this.stageManager.Tick(this.input);

            //*** 遷移判定 ***
            if (stageManager.GetState() == App.Enemies.StageManager.StartState)
            {
                Application.LoadLevel("Title");    //タイトルへ
            }

            this.stageManager.Render();

            //時間initialize
            lastTime = GetTime();
        }
    }
}
