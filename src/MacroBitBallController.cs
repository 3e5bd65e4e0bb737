/*
 * Animates three floating, spinning balls with drop shadows and plays the name text animation on
 * enable. Each frame the balls' parents move along one shared ping-pong track between their start
 * positions and 20 units lower. Each ball also turns about -Z, and each shadow copies its ball's
 * rotation with a fixed offset.
 */
using UnityEngine;
using DG.Tweening;
using TextFx;

public class MacroBitBallController : MonoBehaviour
{
  public RectTransform GI_BitBall1;
  public RectTransform GI_BitBall2;
  public RectTransform GI_BitBall3;

  public RectTransform GI_Shadow1;
  public RectTransform GI_Shadow2;
  public RectTransform GI_Shadow3;

  public TextFxUGUI GI_NameText;

  RectTransform[] PV_BallBackgroundList;

  RectTransform[] PV_ShadowList;

  Vector3[] PV_InitialPositionList;
  Vector3 PV_StartPosition;
  Vector3 PV_EndPosition;
  /// <summary>
  /// Downward travel of each ball's parent at the far end of the float.
  /// </summary>
  Vector3 PV_Diff = new Vector3(0f, -20f, 0f);

  Vector3 PV_ShadowPos = new Vector3(2f, -3f, 0f);

  /// <summary>
  /// Seconds for one leg of the float, so a full down-and-up cycle takes 8 s.
  /// </summary>
  float PV_duration = 4f;
  float PV_Rate;
  bool PV_Inverse;
  const float rotateSpeedTuner = 30f; //ボールの回転速度をここで調整

  // Use this for initialization
  void Start () {
    PV_BallBackgroundList = new RectTransform[]{GI_BitBall1, GI_BitBall2, GI_BitBall3};
    PV_ShadowList = new RectTransform[]{GI_Shadow1, GI_Shadow2, GI_Shadow3};
    // Parent positions captured once here are the fixed top of each float; LerpBall moves the
    // parents, not the balls.
    PV_InitialPositionList = new Vector3[]{GI_BitBall1.parent.localPosition, GI_BitBall2.parent.localPosition, GI_BitBall3.parent.localPosition};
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
      // The shadow sits 2 right and 3 down from the ball's local position.
      PV_ShadowList[i].localRotation = PV_BallBackgroundList[i].localRotation;
    }
  }

  void OnEnable()
  {
    GI_NameText.AnimationManager.PlayAnimation(0f, 0);
  }

  void LerpBall(RectTransform ballBackground, Vector3 initialPos)
  {
      // PV_Rate and PV_Inverse are shared by all balls, so they are stepped once a frame, with the
      // first ball.
      bool _isFirst = (ballBackground == PV_BallBackgroundList[0]);
      if(_isFirst && !PV_Inverse)
      {
          PV_Rate += Time.deltaTime / PV_duration;
      }
      else if(_isFirst)
      {
          PV_Rate -= Time.deltaTime / PV_duration;
      }

      PV_StartPosition = initialPos;
      PV_EndPosition = PV_StartPosition + PV_Diff;
      ballBackground.parent.localPosition = Vector3.Lerp(PV_StartPosition, PV_EndPosition, PV_Rate);

      // Passing an end clamps the rate to that end and reverses it; for example, a rate of 1.01
      // becomes 1 and starts falling. Vector3.Lerp also clamps, so the overshooting frame shows
      // the end position.
      if(_isFirst && (PV_Rate <= 0 || PV_Rate >= 1))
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
}
