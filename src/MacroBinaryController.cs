/*
 * Shows a four-bit panel whose bits change at random. Every 1.5 seconds it flips each bit with
 * even odds, repeating the flips until the panel's sum is not among the last eight shown sums. It
 * then records that sum and plays a tap sound. The queue of recent sums is the only state that the
 * coroutine and CheckDuplicate share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class MacroBinaryController : MonoBehaviour
{
    public IntroBitPanelController GI_IntroBitPanel;
    private Queue<int> PV_PrevNumbers; // ２値が連続で重ならないよう保存しておくキュー
    private int PV_CurrentNum; // チェック用変数
    private int PV_MaxQueueLength = 8; // ２値の列の数

    private void Start()
    {
        PV_PrevNumbers = new Queue<int>();
        GI_IntroBitPanel.Init();

        GI_IntroBitPanel.SetBitCount(4, true);
        // Starts at 1, so bit 0 keeps its initial status while the other three are flipped.
        for (int i = 1; i < GI_IntroBitPanel.GL_BitCount; i++)
        {
            GI_IntroBitPanel.PV_BitCon[i].FlipBitStatus();
        }

        PV_CurrentNum = GI_IntroBitPanel.CalcBitSum();
        PV_PrevNumbers.Enqueue(PV_CurrentNum);

        StartCoroutine(BitPanelAnimation());
    }

    private void Update() { }

    ///
    /// MacroBinaryのぱらぱら表示アニメーション
    ///
    private IEnumerator BitPanelAnimation() {

      while (true) {
        // アニメーションの間隔をここで変更
        yield return new WaitForSeconds(1.0f);

        // A pass can flip no bits or land on a recent sum, so the flips are retried until the sum
        // is new.
        do {

          // 重複しない数値がでるまでループ
          for (int i = 0; i < GI_IntroBitPanel.GL_BitCount; i++)
          {
              if (GetRandomBoolean())
              {
                  GI_IntroBitPanel.PV_BitCon[i].FlipBitStatus();
              }
          }

          // 表示数を計算
          PV_CurrentNum = GI_IntroBitPanel.CalcBitSum();

        } while  (CheckDuplicate(PV_CurrentNum));

        // 数値を履歴に追加し、古い履歴を整理する
        PV_PrevNumbers.Enqueue(PV_CurrentNum);
        // Keeps at most eight sums; the ninth enqueue drops the oldest, which may then be shown
        // again.
        if (PV_PrevNumbers.Count > PV_MaxQueueLength) { PV_PrevNumbers.Dequeue(); }

        // タップ音を鳴らす
        SoundPlayer.PlaySE(SOUND_TYPE.TapBitButton);

        // アニメーションの間隔をここで変更
        yield return new WaitForSeconds(0.5f);
      }
    }

    ///
    /// ランダムに true/false を返す
    ///
    private bool GetRandomBoolean() {
      return Random.Range(0, 2) == 0;
    }

    ///
    /// 現在の数値が 履歴を参照し重複するかどうか調べる
    ///
    private bool CheckDuplicate(int CurrentNum) {
      foreach (int element in PV_PrevNumbers){
        if (element == CurrentNum) {
          return true;
        }
      }
        return false;
    }
}
