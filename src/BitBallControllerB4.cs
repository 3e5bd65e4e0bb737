/*
 * Sets up the four-bit ball: four bit sprites, base scale 1.0 and no boss mode, applied when
 * InitBitBall first calls InitBallType.
 */
using UnityEngine;

//--------------------------------------------------------------
// BitBallControllerB4
//--------------------------------------------------------------
public class BitBallControllerB4 : BitBallController
{
    public SpriteRenderer GI_Bit0 = null;
    public SpriteRenderer GI_Bit1 = null;
    public SpriteRenderer GI_Bit2 = null;
    public SpriteRenderer GI_Bit3 = null;

    // 初期化
    private void Start()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 初期化処理
    public override void InitBallType()
    {
        // バウンド設定
        GL_BitType = BIT_TYPE.BIT_4;

        // ビット表示初期化
        GL_BitSprite = new SpriteRenderer[4];
        // Indices 0–3 carry the bits worth 1, 2, 4 and 8, matching the 0–15 range of the number
        // sprite array.
        GL_BitSprite[0] = GI_Bit0;
        GL_BitSprite[1] = GI_Bit1;
        GL_BitSprite[2] = GI_Bit2;
        GL_BitSprite[3] = GI_Bit3;

        // 基本スケールを設定する
        GL_Scale = 1.0f;
    }
}
