/*
 * Sets up the one-bit ball: one bit sprite, base scale 1.0 and no boss mode, applied when
 * InitBitBall first calls InitBallType.
 */
using UnityEngine;

//--------------------------------------------------------------
// BitBallControllerB1
//--------------------------------------------------------------
public class BitBallControllerB1 : BitBallController
{
    public SpriteRenderer GI_Bit0 = null;

    // 初期化
    private void Start()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 初期化処理
    public override void InitBallType()
    {
        // バウンド設定
        GL_BitType = BIT_TYPE.BIT_1;

        // ビット表示初期化
        GL_BitSprite = new SpriteRenderer[1];
        // The single bit shows the number's value-1 bit.
        GL_BitSprite[0] = GI_Bit0;

        // 基本スケールを設定する
        GL_Scale = 1.0f;
    }
}
