/*
 * Sets up the three-bit ball: three bit sprites, base scale 1.0 and no boss mode, applied when
 * InitBitBall first calls InitBallType.
 */
using UnityEngine;

//--------------------------------------------------------------
// BitBallControllerB3
//--------------------------------------------------------------
public class BitBallControllerB3 : BitBallController
{
    public SpriteRenderer GI_Bit0 = null;
    public SpriteRenderer GI_Bit1 = null;
    public SpriteRenderer GI_Bit2 = null;

    // 初期化
    private void Start()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 初期化処理
    public override void InitBallType()
    {
        // バウンド設定
        GL_BitType = BIT_TYPE.BIT_3;

        // ビット表示初期化
        GL_BitSprite = new SpriteRenderer[3];
        // Indices 0–2 carry the bits worth 1, 2 and 4, so numbers 0–7 display fully.
        GL_BitSprite[0] = GI_Bit0;
        GL_BitSprite[1] = GI_Bit1;
        GL_BitSprite[2] = GI_Bit2;

        // 基本スケールを設定する
        GL_Scale = 1.0f;
    }
}
