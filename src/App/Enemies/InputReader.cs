/*
 * Turns Unity's keyboard state into per-frame held, pressed and released flags for the four arrow
 * keys and 26 letter keys. PollKeys must run once per frame before any query: it samples every key
 * into a fresh array and derives edges by comparing against the previous poll. The public int
 * fields are slot indices into the arrays, and callers pass them to IsHeld, IsPressed and
 * IsReleased. ClearStates zeroes all four arrays, so on the first poll after it any key already
 * held counts as newly pressed.
 */
using UnityEngine;

namespace App.Enemies {
class InputReader {
  /// <summary>
  /// Every index field must stay below this count, because the arrays are sized by it and an index
  /// outside 0 to 29 throws IndexOutOfRangeException in the query methods.
  /// </summary>
  const int KeyCount = 30;
  int[] keyStates = new int[KeyCount];
  int[] pressedStates = new int[KeyCount];
  int[] releasedStates = new int[KeyCount];
  int[] previousStates = new int[KeyCount];
  /// <summary>
  /// KeyUp has no initializer, so it is slot 0.
  /// </summary>
  public int KeyUp;
  public int KeyDown = 1;
  public int KeyLeft = 2;
  public int KeyRight = 3;
  public int ButtonC = 4;
  public int ButtonX = 5;
  public int ButtonZ = 6;
  public int ButtonV = 7;
  public int ButtonB = 8;
  public int ButtonN = 9;
  public int ButtonM = 10;
  public int ButtonA = 11;
  public int ButtonS = 12;
  public int ButtonD = 13;
  public int ButtonF = 14;
  public int ButtonG = 15;
  public int ButtonH = 16;
  public int ButtonJ = 17;
  public int ButtonK = 18;
  public int ButtonL = 19;
  public int ButtonQ = 20;
  public int ButtonW = 21;
  public int ButtonE = 22;
  public int ButtonR = 23;
  public int ButtonT = 24;
  public int ButtonY = 25;
  public int ButtonU = 26;
  public int ButtonI = 27;
  public int ButtonO = 28;
  public int ButtonP = 29;

  public void ClearStates() {
    for (int i = 0;i<KeyCount;i++) {
      keyStates[i] = 0;
      pressedStates[i] = 0;
      releasedStates[i] = 0;
      previousStates[i] = 0;
    }
  }

  public void PollKeys() {
    int[] key = new int[KeyCount];
    for (int i = 0;i<KeyCount;i++) {
      key[i] = 0;
    }
    if (Input.GetKey(KeyCode.UpArrow)) {
      key[KeyUp] = 1;
    }
    if (Input.GetKey(KeyCode.DownArrow)) {
      key[KeyDown] = 1;
    }
    if (Input.GetKey(KeyCode.LeftArrow)) {
      key[KeyLeft] = 1;
    }
    if (Input.GetKey(KeyCode.RightArrow)) {
      key[KeyRight] = 1;
    }
    if (Input.GetKey(KeyCode.C)) {
      key[ButtonC] = 1;
    }
    if (Input.GetKey(KeyCode.X)) {
      key[ButtonX] = 1;
    }
    if (Input.GetKey(KeyCode.Z)) {
      key[ButtonZ] = 1;
    }
    if (Input.GetKey(KeyCode.V)) {
      key[ButtonV] = 1;
    }
    if (Input.GetKey(KeyCode.B)) {
      key[ButtonB] = 1;
    }
    if (Input.GetKey(KeyCode.N)) {
      key[ButtonN] = 1;
    }
    if (Input.GetKey(KeyCode.M)) {
      key[ButtonM] = 1;
    }
    if (Input.GetKey(KeyCode.A)) {
      key[ButtonA] = 1;
    }
    if (Input.GetKey(KeyCode.S)) {
      key[ButtonS] = 1;
    }
    if (Input.GetKey(KeyCode.D)) {
      key[ButtonD] = 1;
    }
    if (Input.GetKey(KeyCode.F)) {
      key[ButtonF] = 1;
    }
    if (Input.GetKey(KeyCode.G)) {
      key[ButtonG] = 1;
    }
    if (Input.GetKey(KeyCode.H)) {
      key[ButtonH] = 1;
    }
    if (Input.GetKey(KeyCode.J)) {
      key[ButtonJ] = 1;
    }
    if (Input.GetKey(KeyCode.K)) {
      key[ButtonK] = 1;
    }
    if (Input.GetKey(KeyCode.L)) {
      key[ButtonL] = 1;
    }
    if (Input.GetKey(KeyCode.Q)) {
      key[ButtonQ] = 1;
    }
    if (Input.GetKey(KeyCode.W)) {
      key[ButtonW] = 1;
    }
    if (Input.GetKey(KeyCode.E)) {
      key[ButtonE] = 1;
    }
    if (Input.GetKey(KeyCode.R)) {
      key[ButtonR] = 1;
    }
    if (Input.GetKey(KeyCode.T)) {
      key[ButtonT] = 1;
    }
    if (Input.GetKey(KeyCode.Y)) {
      key[ButtonY] = 1;
    }
    if (Input.GetKey(KeyCode.U)) {
      key[ButtonU] = 1;
    }
    if (Input.GetKey(KeyCode.I)) {
      key[ButtonI] = 1;
    }
    if (Input.GetKey(KeyCode.O)) {
      key[ButtonO] = 1;
    }
    if (Input.GetKey(KeyCode.P)) {
      key[ButtonP] = 1;
    }
    for (int i = 0;i<KeyCount;i++) {
      keyStates[i] = key[i];
      // Values are only 0 or 1, so AND with the bitwise complement acts as a logical AND NOT:
      // pressed is 1 only when the key is down now and was up at the last poll. For example,
      // previous 0 and current 1 give 1 & ~0 = 1 & -1 = 1.
      pressedStates[i] = keyStates[i] & ~previousStates[i];		// push check
      // Released is 1 only when the key was down at the last poll and is up now; with current 1,
      // ~1 is -2, and -2 & 1 = 0.
      releasedStates[i] = ~keyStates[i] & previousStates[i];		// up check
      previousStates[i] = keyStates[i];			// old data
    }
  }

  /// <summary>
  /// The queries compare against exactly 1, the only non-zero value PollKeys stores.
  /// </summary>
  public bool IsHeld(int key) {
    if (keyStates[key] == 1) {
      return true;
    } else {
      return false;
    }
  }

  public bool IsPressed(int key) {
    if (pressedStates[key] == 1) {
      return true;
    } else {
      return false;
    }
  }

  public bool IsReleased(int key) {
    if (releasedStates[key] == 1) {
      return true;
    } else {
      return false;
    }
  }
}
}
