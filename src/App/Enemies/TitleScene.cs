/*
 * Runs the title screen as a stepped state machine: the screen fades toward clear, the player
 * toggles a pointer between two positions with up or down, and on confirm the screen fades to
 * black and the machine settles in a play or quit step. Initialize must run first, because it
 * finds the scene objects and audio sources that every later call uses. Each frame, UpdateTitle
 * ticks the marker, pointer and fade and then runs the handler for the current step. Finish then
 * writes their state to the scene.
 */
namespace App.Enemies
{
    internal class TitleScene : StateMachine
    {
        public const int StepIdle = 0;
        public const int StepStart = 1;
        public const int StepCursorMove = 2;
        public const int StepConfirm = 3;
        /// <summary>
        /// StepPlay and StepQuit only idle here; they are end states that the owning scene polls to
        /// load the stage or to quit.
        /// </summary>
        public const int StepPlay = 4;
        public const int StepQuit = 5;

        private UnityEngine.GameObject titleObject;
        private UnityEngine.GameObject axisObject;
        private UnityEngine.GameObject fadeObject;
        public UnityEngine.AudioSource bgmSource;
        public UnityEngine.AudioSource curonSource;
        public UnityEngine.AudioSource cursorSource;
        private MarkerEffect titleMarker = new MarkerEffect();
        private StagePointer axisPointer = new StagePointer();
        private ScreenFade fade = new ScreenFade();

        //これを噛まさないとinspectorから見える
        public TitleScene()
        {
        }

        public void Initialize()
        {
            this.titleObject = UnityEngine.GameObject.Find("TitleObj");
            this.titleMarker.SetTarget(this.titleObject);

            this.axisObject = UnityEngine.GameObject.Find("AxisObj");
            this.axisPointer.SetTarget(this.axisObject);

            this.fadeObject = UnityEngine.GameObject.Find("FadeObj");
            this.fade.Initialize(this.fadeObject);
            // Starts the fade in StateShow, the state RunConfirm waits for at the end of a fade to
            // black; RunStart later fades from here toward clear.
            this.fade.Begin(ScreenFade.StateShow, 30);
            this.fade.Tick();

            this.bgmSource = UnityEngine.GameObject.Find("BgmTitle").GetComponent<UnityEngine.AudioSource>();
            this.curonSource = UnityEngine.GameObject.Find("Se_curon").GetComponent<UnityEngine.AudioSource>();
            this.cursorSource = UnityEngine.GameObject.Find("Se_cursel").GetComponent<UnityEngine.AudioSource>();
            this.bgmSource.Play();    //遷移先でtitle.Play()すると音が鳴らない

            //変数の初期化
            //1フレ目にstep = 0らしい
            SetState(StepStart);
        }

        public void UpdateTitle(InputReader input)
        {
            this.titleMarker.Tick();
            this.axisPointer.Tick();

            // The fade is ticked before the step switch, so the fade-state checks in RunStart and
            // RunConfirm see this frame's progress.
            this.fade.Tick();

            switch (GetState())
            {
                case StepIdle:
                    RunIdle();
                    break;
                case StepStart:
                    RunStart(input);
                    break;
                case StepCursorMove:
                    RunCursorMove(input);
                    break;
                case StepConfirm:
                    RunConfirm();
                    break;
                case StepPlay:
                    RunIdle();
                    break;
                case StepQuit:
                    RunIdle();
                    break;
            }
        }

        public void Finish()
        {
            // Pushes the ticked fade, marker and pointer state to the scene objects; it is meant
            // to follow UpdateTitle each frame.
            this.fade.Apply();

            this.titleMarker.ApplyTransform();
            this.axisPointer.ApplyTransform();
        }

        private void RunIdle()
        {
            // Phase 0 only advances the phase and phase 1 does nothing, so these steps stay put
            // and only the owner acts on them.
            if (Phase == 0)
            {
                AdvancePhase();
            }
            else if (Phase == 1)
            {
            }
        }

        private void RunStart(InputReader input)
        {
            if (Phase == 0)
            {
                fade.Begin(ScreenFade.StateFadeToClear, 30);  //割り込みで
                AdvancePhase();
            }
            else if (Phase == 1)
            {
                if (fade.GetState() == ScreenFade.StateHold)  //完全にフェードアウトしたら
                {
                    // Once the fade reaches StateHold, RunCursorMove is called at once, so the
                    // pointer is placed in this same frame rather than the next.
                    SetState(StepCursorMove);
                    RunCursorMove(input);
                }
            }
        }

        private void RunCursorMove(InputReader input)
        {
            if (Phase == 0)
            {
                axisPointer.SetState(StagePointer.PositionAState);
                AdvancePhase();
            }
            else if (Phase == 1)
            {
                //--- キー入力で軸が移動
                if (input.IsPressed(input.KeyUp) || input.IsPressed(input.KeyDown))   //up or down
                {
                    if (axisPointer.GetState() == StagePointer.PositionAState)
                    {
                        axisPointer.SetState(StagePointer.PositionBState);
                        this.cursorSource.Play();
                    }
                    else
                    {
                        axisPointer.SetState(StagePointer.PositionAState);
                        this.cursorSource.Play();
                    }
                }

                if (input.IsPressed(input.ButtonC))
                {
                    // RunConfirm runs immediately so the fade to black starts this frame, and then
                    // the music stops and the confirm sound plays.
                    SetState(StepConfirm);
                    RunConfirm();
                    this.bgmSource.Stop();
                    this.curonSource.Play();
                }
            }
        }

        private void RunConfirm()
        {
            if (Phase == 0)
            {
                fade.Begin(ScreenFade.StateFadeToBlack, 30);
                AdvancePhase();
            }
            else if (Phase == 1)
            {
                if (fade.GetState() == ScreenFade.StateShow)    //完全にフェードインしたら
                {
                    // Position A leads to StepPlay and any other position leads to StepQuit.
                    if (axisPointer.GetState() == StagePointer.PositionAState)
                    {
                        SetState(StepPlay);  //プレイへ
                        RunIdle();
                    }
                    else
                    {
                        SetState(StepQuit);  //Exitへ
                        RunIdle();
                    }
                }
            }
        }
    }
}
