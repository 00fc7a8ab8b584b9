/*
 * Runs the stage scene. After an initial tick and frame in Awake, each Update that comes more than
 * 16 ms after the last step polls the keys, ticks the StageController and updates its frame. The
 * controller's state picks the next scene: StateIdle leads to the end scene and StateGameOver to
 * the title.
 */
using UnityEngine;
using System.Runtime.InteropServices;   //DllImport使用

public class ScnStage : MonoBehaviour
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

    private App.Enemies.StageController stageController = new App.Enemies.StageController();    //ステージシーンのｸﾗｽのｲﾝｽﾀﾝｽ
    private App.Enemies.InputReader input = new App.Enemies.InputReader();

    void Awake()
    {
        this.stageController.InitializeStage();  //初期化

        //軸移動
        this.input.ClearStates();
	    // Ticks once with cleared input and then draws, so the scene shows a stepped frame before
	    // Update starts pacing.
	    this.stageController.Tick(this.input);
        
        this.stageController.UpdateFrame();

        //時間initialize
        BeginPeriod(1);
        this.lastTime = GetTime();
    }

    void OnDestroy()
    {
        // Pairs with BeginPeriod(1) in Awake to restore the system timer resolution.
        EndPeriod(1);
    }

    void Update()
    {
        this.currentTime = GetTime();    //現在時間
        if (currentTime - lastTime > 16)
        {
            //軸移動
            this.input.PollKeys();
	        this.stageController.Tick(this.input);

            //*** 遷移判定 ***
            if (stageController.GetState() == App.Enemies.StageController.StateIdle)
            {
                Application.LoadLevel("End");    //エンドへ
            }
            else if (stageController.GetState() == App.Enemies.StageController.StateGameOver)
            {
                Application.LoadLevel("Title");    //タイトルへ
            }
            
            this.stageController.UpdateFrame();

            //時間initialize
            lastTime = GetTime();
        }
    }
}
