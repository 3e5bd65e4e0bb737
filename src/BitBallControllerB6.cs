/*
 * Sets up the six-bit boss ball: six bit sprites, base scale 1.2 and boss mode, so its number is
 * drawn as canvas text instead of a sprite.
 */
using UnityEngine;

//--------------------------------------------------------------
// BitBallControllerB6
//--------------------------------------------------------------
public class BitBallControllerB6 : BitBallController
{
    public SpriteRenderer GI_Bit0 = null;
    public SpriteRenderer GI_Bit1 = null;
    public SpriteRenderer GI_Bit2 = null;
    public SpriteRenderer GI_Bit3 = null;
    public SpriteRenderer GI_Bit4 = null;
    public SpriteRenderer GI_Bit5 = null;

    // 初期化
    private void Start()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 初期化処理
    public override void InitBallType()
    {
        // バウンド設定
        GL_BitType = BIT_TYPE.BIT_6;

        // ビット表示初期化
        GL_BitSprite = new SpriteRenderer[6];
        // Indices 0–5 carry the bits worth 1 to 32, covering 0–63; a boss's bits stay visible even
        // when the chapter hides bits.
        GL_BitSprite[0] = GI_Bit0;
        GL_BitSprite[1] = GI_Bit1;
        GL_BitSprite[2] = GI_Bit2;
        GL_BitSprite[3] = GI_Bit3;
        GL_BitSprite[4] = GI_Bit4;
        GL_BitSprite[5] = GI_Bit5;

        // ボスモード
        GL_BossMode = true;

        // 基本スケールを設定する
        GL_Scale = 1.2f;
    }
}
