/*
 * Sets up the eight-bit boss ball: eight bit sprites, base scale 1.6 and boss mode, so its number
 * is drawn as canvas text and its boss text is scaled 1.6 × 0.95 = 1.52 times.
 */
using UnityEngine;

//--------------------------------------------------------------
// BitBallControllerB8
//--------------------------------------------------------------
public class BitBallControllerB8 : BitBallController
{
    public SpriteRenderer GI_Bit0 = null;
    public SpriteRenderer GI_Bit1 = null;
    public SpriteRenderer GI_Bit2 = null;
    public SpriteRenderer GI_Bit3 = null;
    public SpriteRenderer GI_Bit4 = null;
    public SpriteRenderer GI_Bit5 = null;
    public SpriteRenderer GI_Bit6 = null;
    public SpriteRenderer GI_Bit7 = null;

    // 初期化
    private void Start()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 初期化処理
    public override void InitBallType()
    {
        // バウンド設定
        GL_BitType = BIT_TYPE.BIT_8;

        // ビット表示初期化
        GL_BitSprite = new SpriteRenderer[8];
        // Indices 0–7 carry the bits worth 1 to 128, covering 0–255, which hex text shows as two
        // digits such as "FF".
        GL_BitSprite[0] = GI_Bit0;
        GL_BitSprite[1] = GI_Bit1;
        GL_BitSprite[2] = GI_Bit2;
        GL_BitSprite[3] = GI_Bit3;
        GL_BitSprite[4] = GI_Bit4;
        GL_BitSprite[5] = GI_Bit5;
        GL_BitSprite[6] = GI_Bit6;
        GL_BitSprite[7] = GI_Bit7;

        // 基本スケールを設定する
        GL_Scale = 1.6f;

        // ボスモード
        GL_BossMode = true;
    }
}
