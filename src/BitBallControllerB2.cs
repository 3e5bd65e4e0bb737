/*
 * Sets up the two-bit ball: two bit sprites, base scale 1.0 and no boss mode, applied when
 * InitBitBall first calls InitBallType.
 */
using UnityEngine;

//--------------------------------------------------------------
// BitBallControllerB2
//--------------------------------------------------------------
public class BitBallControllerB2 : BitBallController
{
    public SpriteRenderer GI_Bit0 = null;
    public SpriteRenderer GI_Bit1 = null;

    // 初期化
    private void Start()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 初期化処理
    public override void InitBallType()
    {
        // バウンド設定
        GL_BitType = BIT_TYPE.BIT_2;

        // ビット表示初期化
        GL_BitSprite = new SpriteRenderer[2];
        // Index 0 is the value-1 bit and index 1 the value-2 bit, so 0–3 display fully.
        GL_BitSprite[0] = GI_Bit0;
        GL_BitSprite[1] = GI_Bit1;

        // 基本スケールを設定する
        GL_Scale = 1.0f;
    }
}
