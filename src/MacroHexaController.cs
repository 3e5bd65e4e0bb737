/*
 * Shows one floating, spinning ball whose face cycles through the hexadecimal digits A to F. Each
 * frame the ball's parent moves between its start position and 30 units lower, taking 1 second
 * each way, while the ball turns about -Z and its shadow follows with a fixed offset. A coroutine
 * calls UpdateNumber once a second. UpdateNumber sets the digit and bit sprites for PV_CurrentNum,
 * then advances it from 10 through 15 and back to 10.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MacroHexaController : MonoBehaviour
{
  public RectTransform GI_BitBall;

  public RectTransform GI_Shadow;

  public Sprite GI_NumSprite_A;
  public Sprite GI_NumSprite_B;
  public Sprite GI_NumSprite_C;
  public Sprite GI_NumSprite_D;
  public Sprite GI_NumSprite_E;
  public Sprite GI_NumSprite_F;

  RectTransform[] PV_BallBackgroundList;

  RectTransform[] PV_ShadowList;

  Vector3[] PV_InitialPositionList;
  Vector3 PV_StartPosition;
  Vector3 PV_EndPosition;
  /// <summary>
  /// Float depth: the parent drops up to 30 units below its captured start.
  /// </summary>
  Vector3 PV_Diff = new Vector3(0f, -30f, 0f);

  Vector3 PV_ShadowPos = new Vector3(2f, -3f, 0f);

  /// <summary>
  /// One leg of the float takes 1 s, four times faster than in the three-ball version.
  /// </summary>
  float PV_duration = 1f;
  float PV_Rate;
  bool PV_Inverse;
  const float rotateSpeedTuner = 30f; //ボールの回転速度をここで調整
  Queue<int> PV_PrevNumbers; // ２値が連続で重ならないよう保存しておくキュー
  IntroBitBallController PV_IntroBitBallController;
  int PV_MaxQueueLength = 5; // 履歴の最大数
  /// <summary>
  /// Starting at 10 makes the first shown digit A.
  /// </summary>
  int PV_CurrentNum = 10; // 短１６進数の先頭数値

  // Use this for initialization
  void Start () {
    PV_BallBackgroundList = new RectTransform[]{GI_BitBall};
    PV_ShadowList = new RectTransform[]{GI_Shadow};
    PV_InitialPositionList = new Vector3[]{GI_BitBall.parent.localPosition};
    PV_IntroBitBallController = GI_BitBall.parent.GetComponent<IntroBitBallController>();
    // The ball controller is prepared once here, before the coroutine starts setting its sprites.
    PV_IntroBitBallController.SetActive();
    PV_IntroBitBallController.SetScale();

    StartCoroutine( NumberAnimation() );
  }

  // Update is called once per frame
  void Update ()
  {
    for(int i = 0; i < PV_BallBackgroundList.Length; i++)
    {
      //ボールのふわふわ移動
      LerpBall(PV_BallBackgroundList[i], PV_InitialPositionList[i]);

      //ボールの回転
      PV_BallBackgroundList[i].Rotate(Vector3.back * rotateSpeedTuner * Time.deltaTime);

      //影の位置と影の回転
      PV_ShadowList[i].localPosition = PV_BallBackgroundList[i].localPosition + PV_ShadowPos;
      PV_ShadowList[i].localRotation = PV_BallBackgroundList[i].localRotation;
    }
  }

  // ゲーム内16進表記と同じ順序で数値を更新する
  private IEnumerator NumberAnimation() {
    while (true) {
      // ball_1更新
      UpdateNumber();

      // アニメーションの間隔を調整する
      yield return new WaitForSeconds(1.0f);
    }
  }

  private void UpdateNumber() {
    // 数値判定
    switch(PV_CurrentNum) {
      case 10: PV_IntroBitBallController.SetNumber(GI_NumSprite_A);
               break;
      case 11: PV_IntroBitBallController.SetNumber(GI_NumSprite_B);
               break;
      case 12: PV_IntroBitBallController.SetNumber(GI_NumSprite_C);
               break;
      case 13: PV_IntroBitBallController.SetNumber(GI_NumSprite_D);
               break;
      case 14: PV_IntroBitBallController.SetNumber(GI_NumSprite_E);
               break;
      case 15: PV_IntroBitBallController.SetNumber(GI_NumSprite_F);
               break;
      default: Debug.Log("Number: " + PV_CurrentNum + " is not supported in introduction");
               break;
    }
    // The bit sprite gets the same numeric value, 10 to 15, as the digit sprite.
    PV_IntroBitBallController.SetBitSprite(PV_CurrentNum);

    // カレントの数値を更新
    if(PV_CurrentNum < 15) {
      // Advances to the next digit; after 15 (F) the else branch wraps back to 10 (A).
      PV_CurrentNum++;
    } else {
      PV_CurrentNum = 10;
    }
  }

  void LerpBall(RectTransform ballBackground, Vector3 initialPos)
  {
      if(!PV_Inverse)
      {
          PV_Rate += Time.deltaTime / PV_duration;
      }
      else
      {
          PV_Rate -= Time.deltaTime / PV_duration;
      }

      PV_StartPosition = initialPos;
      PV_EndPosition = PV_StartPosition + PV_Diff;
      ballBackground.parent.localPosition = Vector3.Lerp(PV_StartPosition, PV_EndPosition, PV_Rate);

      // With a single ball, the rate is stepped on every call; when it passes 0 or 1, it is
      // clamped there and the direction flips.
      if(PV_Rate <= 0 || PV_Rate >= 1)
      {
          PV_Inverse = !PV_Inverse;

          if(PV_Inverse)
          {
              PV_Rate = 1;
          }
          else
          {
              PV_Rate = 0;
          }
      }
  }

  void ChooseNumber()
  {
      int index;
      do {
          // Integer Random.Range excludes 7, so index runs from 0 to 6 and is redrawn while it
          // matches a queued value.
          index = Random.Range(0, 7);
      } while(CheckDuplicate(index));

      Debug.Log("number" + index);

      PV_PrevNumbers.Enqueue(index);

      if(PV_PrevNumbers.Count > PV_MaxQueueLength) { PV_PrevNumbers.Dequeue(); }

      PV_CurrentNum = index;
  }

  bool CheckDuplicate(int CurrentNum)
  {
    foreach(int element in PV_PrevNumbers)
    {
      if(element == CurrentNum)
      {
        return true;
      }
    }
    return false;
  }

}
