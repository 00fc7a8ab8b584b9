/*
 * Runs the maker scene by ticking a MakerFlow, which takes no input object here, whenever more
 * than 16 ms have passed since the last step, then rendering it. It loads the title once the flow
 * reaches StartState.
 */
using UnityEngine;
using System.Runtime.InteropServices;   //DllImport使用

public class ScnMaker : MonoBehaviour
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

    private App.Enemies.MakerFlow makerFlow = new App.Enemies.MakerFlow();    //ステージシーンのｸﾗｽのｲﾝｽﾀﾝｽ

    void Awake()
    {
        this.makerFlow.Setup();  //初期化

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
        this.currentTime = GetTime();    //現在時間
        if (currentTime - lastTime > 16)
        {
            //キー入力
            this.makerFlow.Tick();

            //*** 遷移判定 ***
            if (makerFlow.GetState() == App.Enemies.MakerFlow.StartState)
            {
                Application.LoadLevel("Title");    //タイトルへ
            }

            // Render runs before lastTime is reread, so the gap is measured from the end of the
            // step's work: with last at 1000, a step at 1017 and work ending at 1020, the next
            // step waits until 1037.
            this.makerFlow.Render();

            //時間initialize
            lastTime = GetTime();
        }
    }
}
