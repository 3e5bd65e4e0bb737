/*
 * Runs a looping tutorial animation that counts through a range of values and shows each value as
 * lit bits on a four-bit panel, as a number sprite and as a bit sprite on a ball. OnEnable calls
 * InitTutorBall, then SetContent, then StartBinaryAnimation, in that order, because SetContent
 * reads the sprite lists that InitTutorBall builds. GL_BallType picks the counted range and the
 * display path: BIT_1 and BIT_2 move a highlight across four separate ball objects, while BIT_3
 * and BIT_4 update the single GI_TutorBitBall. GI_IsHexaMode swaps the digit sprites 10 to 15 for
 * letter sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TutorBinaryController : MonoBehaviour
{
    /// <summary>
    /// Selects the counting range: 0 to 3 for BIT_1 and BIT_2, 4 to 7 for BIT_3, and 8 to 15 for
    /// BIT_4.
    /// </summary>
    public BIT_TYPE GL_BallType = BIT_TYPE.BIT_1;
    public bool GI_IsHexaMode = false;

    public IntroBitPanelController GI_TutorBitPanel;
    public IntroBitBallController GI_TutorBitBall;
    // for bit1, bit2
    public RectTransform GI_TutorBitBall2_0;
    /// <summary>
    /// The BIT_1 and BIT_2 paths keep exactly one of these four objects active, chosen by the
    /// current number 0 to 3.
    /// </summary>
    public RectTransform GI_TutorBitBall2_1;
    public RectTransform GI_TutorBitBall2_2;
    public RectTransform GI_TutorBitBall2_3;

    public Sprite GI_NumSprite_00;
    public Sprite GI_NumSprite_01;
    public Sprite GI_NumSprite_02;
    public Sprite GI_NumSprite_03;
    public Sprite GI_NumSprite_04;
    public Sprite GI_NumSprite_05;
    public Sprite GI_NumSprite_06;
    public Sprite GI_NumSprite_07;
    public Sprite GI_NumSprite_08;
    public Sprite GI_NumSprite_09;
    public Sprite GI_NumSprite_10;
    public Sprite GI_NumSprite_11;
    public Sprite GI_NumSprite_12;
    public Sprite GI_NumSprite_13;
    public Sprite GI_NumSprite_14;
    public Sprite GI_NumSprite_15;
    public Sprite GI_NumSprite_A;
    public Sprite GI_NumSprite_B;
    public Sprite GI_NumSprite_C;
    public Sprite GI_NumSprite_D;
    public Sprite GI_NumSprite_E;
    public Sprite GI_NumSprite_F;

    bool PV_IsInit;
    /// <summary>
    /// Index equals value, so PV_ArrSprite[13] is GI_NumSprite_13, and PV_ArrHexa[13] is
    /// GI_NumSprite_D.
    /// </summary>
    List<Sprite> PV_ArrSprite;
    List<Sprite> PV_ArrHexa;
    Coroutine PV_Animation;

    // Use this for initialization
    void Start () {
    }

    /// <summary>
    /// The PV_IsInit guard runs setup once per component, so enabling it again does not rebuild the
    /// lists or re-init the panel.
    /// </summary>
    public void InitTutorBall()
    {
        if (PV_IsInit)
            return;

        PV_IsInit = true;
        GI_TutorBitPanel.Init();
        // Four bits are needed because the animation loop writes PV_BitCon[0] through
        // PV_BitCon[3].
        GI_TutorBitPanel.SetBitCount(4, true);

        PV_ArrSprite = new List<Sprite>();
        PV_ArrSprite.Add(GI_NumSprite_00);
        PV_ArrSprite.Add(GI_NumSprite_01);
        PV_ArrSprite.Add(GI_NumSprite_02);
        PV_ArrSprite.Add(GI_NumSprite_03);
        PV_ArrSprite.Add(GI_NumSprite_04);
        PV_ArrSprite.Add(GI_NumSprite_05);
        PV_ArrSprite.Add(GI_NumSprite_06);
        PV_ArrSprite.Add(GI_NumSprite_07);
        PV_ArrSprite.Add(GI_NumSprite_08);
        PV_ArrSprite.Add(GI_NumSprite_09);
        PV_ArrSprite.Add(GI_NumSprite_10);
        PV_ArrSprite.Add(GI_NumSprite_11);
        PV_ArrSprite.Add(GI_NumSprite_12);
        PV_ArrSprite.Add(GI_NumSprite_13);
        PV_ArrSprite.Add(GI_NumSprite_14);
        PV_ArrSprite.Add(GI_NumSprite_15);

        PV_ArrHexa = new List<Sprite>();
        PV_ArrHexa.Add(GI_NumSprite_00);
        PV_ArrHexa.Add(GI_NumSprite_01);
        PV_ArrHexa.Add(GI_NumSprite_02);
        PV_ArrHexa.Add(GI_NumSprite_03);
        PV_ArrHexa.Add(GI_NumSprite_04);
        PV_ArrHexa.Add(GI_NumSprite_05);
        PV_ArrHexa.Add(GI_NumSprite_06);
        PV_ArrHexa.Add(GI_NumSprite_07);
        PV_ArrHexa.Add(GI_NumSprite_08);
        PV_ArrHexa.Add(GI_NumSprite_09);
        PV_ArrHexa.Add(GI_NumSprite_A);
        PV_ArrHexa.Add(GI_NumSprite_B);
        PV_ArrHexa.Add(GI_NumSprite_C);
        PV_ArrHexa.Add(GI_NumSprite_D);
        PV_ArrHexa.Add(GI_NumSprite_E);
        PV_ArrHexa.Add(GI_NumSprite_F);
    }

    /// <summary>
    /// Shows the starting state before the first tick by clearing every bit and then lighting the
    /// bit for the range minimum. BIT_3 starts at 4, so only bit 2 is on. BIT_4 starts at 8, so
    /// only bit 3 is on. This always uses the decimal sprite list, even in hexa mode.
    /// </summary>
    void SetContent()
    {
        for(int i = 0; i < GI_TutorBitPanel.GL_BitCount; i++)
        {
            GI_TutorBitPanel.PV_BitCon[i].SetButtonStatus(false);
        }

        int number = 0;
        switch (GL_BallType)
        {
            case BIT_TYPE.BIT_1:
            case BIT_TYPE.BIT_2:
                GI_TutorBitBall2_0.gameObject.SetActive(true);
                GI_TutorBitBall2_1.gameObject.SetActive(false);
                GI_TutorBitBall2_2.gameObject.SetActive(false);
                GI_TutorBitBall2_3.gameObject.SetActive(false);
                break;
            case BIT_TYPE.BIT_3:
                number = 4;
                GI_TutorBitPanel.PV_BitCon[2].SetButtonStatus(true);
                break;
            case BIT_TYPE.BIT_4:
                number = 8;
                GI_TutorBitPanel.PV_BitCon[3].SetButtonStatus(true);
                break;
            default:
                break;
        }
        if (GI_TutorBitBall != null)
        {
            GI_TutorBitBall.SetNumber(PV_ArrSprite[number]);
            GI_TutorBitBall.SetBitSprite(number);
            GI_TutorBitPanel.CalcBitSum();
        }
    }

    //------------------------------------
    void OnEnable()
    {
        InitTutorBall();
        SetContent();
        StartBinaryAnimation();
    }


    //------------------------------------
    // 0 - 15
    public void StartBinaryAnimation()
    {
        Debug.Log("StartBinaryAnimation : START");
        // A loop left from an earlier call (the component disabled and enabled again while its
        // GameObject stayed active) is stopped first, so only one runs.
        if (PV_Animation != null)
            StopCoroutine(PV_Animation);
        PV_Animation = StartCoroutine(BitPanelAnimation());
    }

    /// <summary>
    /// Picks min and max from GL_BallType, waits 1.5 seconds, then advances the number every 0.8
    /// seconds forever. The first value shown by the loop is min + 1, and after max it wraps back
    /// to min. For BIT_3 the sequence is 5, 6, 7, 4, 5 and so on. The loop never exits by itself.
    /// It ends only when StartBinaryAnimation stops it or Unity halts the coroutine.
    /// </summary>
    IEnumerator BitPanelAnimation()
    {
        int number = 0;
        int min = 0;
        int max = 0;
        Debug.Log("BitPanelAnimation : START[" + number + "]");
        switch (GL_BallType)
        {
            case BIT_TYPE.BIT_1:
            case BIT_TYPE.BIT_2:
                min = 0;
                max = 3;
                break;
            case BIT_TYPE.BIT_3:
                min = 4;
                max = 7;
                break;
            case BIT_TYPE.BIT_4:
                min = 8;
                max = 15;
                break;
            default:
                break;
        }
        number = min;
        if (GI_TutorBitBall != null)
        {
            GI_TutorBitBall.SetScale();
        }

        yield return new WaitForSeconds(1.5f);
        while (true)
        {
            yield return new WaitForSeconds(0.8f); // X seconds delay

            number++;
            if (number > max)
            {
                number = min;
            }

            // 모든 볼이 꺼진다.
            switch (GL_BallType)
            {
                case BIT_TYPE.BIT_1:
                case BIT_TYPE.BIT_2:
                    // All four balls are turned off first, then the one matching the number is
                    // turned back on, so at most one is visible.
                    GI_TutorBitBall2_0.gameObject.SetActive(false);
                    GI_TutorBitBall2_1.gameObject.SetActive(false);
                    GI_TutorBitBall2_2.gameObject.SetActive(false);
                    GI_TutorBitBall2_3.gameObject.SetActive(false);
                    switch (number)
                    {
                        case 0:
                            GI_TutorBitBall2_0.gameObject.SetActive(true);
                            break;
                        case 1:
                            GI_TutorBitBall2_1.gameObject.SetActive(true);
                            break;
                        case 2:
                            GI_TutorBitBall2_2.gameObject.SetActive(true);
                            break;
                        case 3:
                            GI_TutorBitBall2_3.gameObject.SetActive(true);
                            break;
                    }
                    break;
                default:
                    // In hexa mode, number 12 selects PV_ArrHexa[12], the C sprite, instead of the
                    // 12 sprite.
                    if (!GI_IsHexaMode)
                    {
                        GI_TutorBitBall.SetNumber(PV_ArrSprite[number]);
                    }
                    else
                    {
                        GI_TutorBitBall.SetNumber(PV_ArrHexa[number]);
                    }
                    GI_TutorBitBall.SetBitSprite(number);
                    break;
            }
            // 디지트의 숫자가 보여진다
            int mask = 0x1;
            // Tests bits from least significant upward, and each bit sets the matching panel
            // button. For example, 5 is 0101, so buttons 0 and 2 turn on and buttons 1 and 3 turn
            // off. Values 8 to 15 set button 3.
            for (int i = 0; i < 4; i++)
            {
                if ((number & mask) == 0)
                {
                    GI_TutorBitPanel.PV_BitCon[i].SetButtonStatus(false);
                }
                else
                {
                    GI_TutorBitPanel.PV_BitCon[i].SetButtonStatus(true);
                }
                mask = mask << 1;
            }
            // The panel sum is recalculated after all four buttons are set, so it reflects the
            // whole new value.
            GI_TutorBitPanel.CalcBitSum();
            
            SoundPlayer.PlaySE(SOUND_TYPE.TapBitButton);
        }
    }
}
