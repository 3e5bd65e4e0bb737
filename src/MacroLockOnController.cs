/*
 * Loops a lock-on demonstration. A ball with a random value from 0 to 6 appears, the four-bit
 * panel is set to that value in binary, and a missile is launched; when the missile reports
 * arrival, the ball is destroyed. ChooseNumber avoids values still in a five-entry history.
 * ShowBall picks one of three ball objects by value and stores its controller, and the coroutine's
 * destroy call uses that controller, so ShowBall must run before each hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MacroLockOnController : MonoBehaviour
{
    public IntroSpeedIconController GI_IntroSpeedIcon;
    public IntroBitPanelController GI_IntroBitPanel;
    public GameManager GI_GameMan;

    public GameObject UIBitBall_1;
    public GameObject UIBitBall_2;
    public GameObject UIBitBall_3;

    public Sprite GI_NumSprite_00;
    public Sprite GI_NumSprite_01;
    public Sprite GI_NumSprite_02;
    public Sprite GI_NumSprite_03;
    public Sprite GI_NumSprite_04;
    public Sprite GI_NumSprite_05;
    public Sprite GI_NumSprite_06;
    public Sprite GI_NumSprite_07;

    private Queue<int> PV_PrevNumbers;
    private int PV_CurrentNum;
    private IntroBitBallController PV_IntroBitBallController;
    private int PV_MaxQueueLength = 5;

    private void Start()
    {
        PV_PrevNumbers = new Queue<int>();
        GI_IntroBitPanel.Init();
        GI_IntroBitPanel.SetBitCount(4, true);

        // Each bit is flipped once and a 0 is queued per bit. The history therefore starts as four
        // zeros, and 0 cannot be chosen until later picks push them out.
        for (int i = 0; i < GI_IntroBitPanel.GL_BitCount; i++)
        {
            GI_IntroBitPanel.PV_BitCon[i].FlipBitStatus();
            GI_IntroBitPanel.CalcBitSum();
            PV_PrevNumbers.Enqueue(0);
        }

        GI_IntroSpeedIcon.SetActive(false);

        StartCoroutine(LockOnAnimation());
    }

    private void Update() { }

    ///
    /// ぶつかって下部4桁が変化し、攻撃間隔が短くなる様子
    ///
    private IEnumerator LockOnAnimation()
    {
        while (true)
        {
            // 数値を決定
            yield return new WaitForSeconds(0.5f);
            ChooseNumber();

            // ボールの表示
            ShowBall();

            // 間隔を調整
            yield return new WaitForSeconds(0.8f);

            // BitPanel, ミサイルの演出
            ChangeBitPanel(PV_CurrentNum);
            SoundPlayer.PlaySE(SOUND_TYPE.TapBitButton);
            GI_IntroSpeedIcon.StartMissile();
            GI_IntroSpeedIcon.TargetBlink();
            GI_IntroSpeedIcon.SetActive(true);
            SoundPlayer.PlayLockOnSound();

            // ミサイルが到達するまで待機
            while (!GI_IntroSpeedIcon.GL_MissileReached)
            {
              // Waits one frame at a time until the speed icon reports that the missile reached
              // its target.
              yield return null;
            }

            // ミサイルが到着後
            SoundPlayer.StopLockOnSound();
            // Destroys the ball whose controller ShowBall stored for this round.
            PV_IntroBitBallController.DestroyBall(GI_GameMan, true);
            SoundPlayer.PlaySE(SOUND_TYPE.DestroyBall1);
            GI_IntroSpeedIcon.SetActive(false);

            // 間隔を調整
            yield return new WaitForSeconds(1.0f);
        }
    }

    // 履歴を参照し重複しない数値を取得
    private void ChooseNumber()
    {
        int index;
        do
        {
            // Integer Random.Range excludes 7, so values run from 0 to 6.
            index = Random.Range(0, 7);
        } while (CheckDuplicate(index));

        PV_PrevNumbers.Enqueue(index);

        // Caps the history at five; the sixth value pushes out the oldest, which can then be drawn
        // again.
        if (PV_PrevNumbers.Count > PV_MaxQueueLength) { PV_PrevNumbers.Dequeue(); }

        PV_CurrentNum = index;
    }

    // 値に該当するボールを表示
    private void ShowBall()
    {
        // Values 0–1 use ball 1, 2–3 use ball 2, and 4 and up use ball 3; only the chosen ball
        // stays active.
        if (PV_CurrentNum == 0 || PV_CurrentNum == 1)
        {
            UIBitBall_1.SetActive(true);
            UIBitBall_2.SetActive(false);
            UIBitBall_3.SetActive(false);
            PV_IntroBitBallController = UIBitBall_1.GetComponent<IntroBitBallController>();
        }
        else if (PV_CurrentNum == 2 || PV_CurrentNum == 3)
        {
            UIBitBall_1.SetActive(false);
            UIBitBall_2.SetActive(true);
            UIBitBall_3.SetActive(false);
            PV_IntroBitBallController = UIBitBall_2.GetComponent<IntroBitBallController>();
        }
        else
        {
            UIBitBall_1.SetActive(false);
            UIBitBall_2.SetActive(false);
            UIBitBall_3.SetActive(true);
            PV_IntroBitBallController = UIBitBall_3.GetComponent<IntroBitBallController>();
        }

        // ボールの数値とサイズを更新
        UpdateNumber();
        // The number sprite is set before SetScale is called on the same controller.
        PV_IntroBitBallController.SetScale();
    }

    // 生成したボールに表示数値を追加
    private void UpdateNumber()
    {
        // 数値判定
        switch (PV_CurrentNum)
        {
            case 0:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_00);
                break;
            case 1:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_01);
                break;
            case 2:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_02);
                break;
            case 3:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_03);
                break;
            case 4:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_04);
                break;
            case 5:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_05);
                break;
            case 6:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_06);
                break;
            case 7:
                PV_IntroBitBallController.SetNumber(GI_NumSprite_07);
                break;
            default:
                Debug.Log("Number: " + PV_CurrentNum + " is not supported in introduction");
                break;
        }

        // ボールのリングスプライトを更新
        PV_IntroBitBallController.SetBitSprite(PV_CurrentNum);
    }

    // 渡された num に該当するBitPanelを起動する
    private void ChangeBitPanel(int num)
    {
        // Writes num in binary with the least significant bit in PV_BitCon[0]. Since num / 2 is
        // already integer division, 6 halves to 3, 1, 0, giving bits 0,1,1,0 for indexes 0 to 3.
        for (int i = 0; i < GI_IntroBitPanel.GL_BitCount; i++)
        {
            // 2で割った余りが1ならbit1を表示、0ならbit0を表示
            int temp = num % 2;
            if (temp == 1)
            {
                GI_IntroBitPanel.PV_BitCon[i].SetButtonStatus(true);
            }
            else
            {
                GI_IntroBitPanel.PV_BitCon[i].SetButtonStatus(false);
            }

            // 数値を半分に切り捨てて小数点以下を削除
            num = Mathf.FloorToInt(num / 2);
        }

        // Recomputes the panel's sum once all four bits are set.
        GI_IntroBitPanel.CalcBitSum();
    }

    private bool CheckDuplicate(int CurrentNum)
    {
      foreach (int element in PV_PrevNumbers)
      {
        if (element == CurrentNum)
        {
          return true;
        }
      }
      return false;
    }
}
