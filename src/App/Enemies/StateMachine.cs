/*
 * Holds a state number and a phase. SetState puts the phase back to 0, so the first Tick in each
 * state runs its setup once.
 */
using UnityEngine;

namespace App.Enemies
{
	public class StateMachine
	{
		// ステート
		public int State;
		
		// プロセス
		public int Phase;

		public StateMachine()
		{
		}

		// チャート開始。プロセスを0にセット。
		public void SetState(int state)
		{
			State = state;
			Phase = 0;
		}

		// 現在のチャート
		public int GetState()
		{
			return State;
		}

		public void AdvancePhase()
		{
			Phase++;
		}
	}
}
