/*
 * Drives one numbered ball: a physics body whose number is drawn as a decimal or hex sprite (or as
 * canvas text for a boss), next to a row of sprites showing its binary bits. Subclasses override
 * InitBallType to supply the bit sprite array, base scale and boss flag; InitBitBall calls it once
 * on first use, before any of those values are read. InitBitBall moves the content and shadow
 * under a shared top layer, so each Update copies the ball's local transform onto them. Update
 * also refreshes the distance to the robo and the visibility, and asks the scene to check auto
 * lock-on. FixedUpdate applies the stored push once after each InitBitBall. DestroyBall stops this
 * per-frame work and hides the parts, and InitBitBall can bring the same object back.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

//--------------------------------------------------------------
// BitBallController
//--------------------------------------------------------------
public class BitBallController : MonoBehaviour
{
    // 定数宣言
    private const float DEF_BALL_APPEAR_DURATION = 0.2f;     // ビットボール生成演出時間
    /// <summary>
    /// Length of the shrink played by DestroyBall when it animates.
    /// </summary>
    private const float DEF_BALL_HIDE_DURATION = 0.3f;      // ビットボールしまい演出時間
    /// <summary>
    /// Added to the ball's local position every frame to place the shadow.
    /// </summary>
    private Vector3 PV_ShadowPos = new Vector3(0.06f, -0.09f, 0.00f);          // ビットボール影のずれ具合

    // HEX用レイヤー
    public GameObject GI_Shadow = null;         // ビットボール影
    public GameObject GI_ContentTop = null;     // ビットボールコンテンツ
    public SpriteRenderer GI_Number = null;     // ビットボールナンバー
    /// <summary>
    /// In boss mode both digit renderers are deactivated, and the high one's Y is recorded as
    /// GL_NumberPosY.
    /// </summary>
    public SpriteRenderer GI_NumberLow = null;  // ビットボールナンバー１の位
    public SpriteRenderer GI_NumberHigh = null; // ビットボールナンバー１０の位
    public GameObject GI_BossText = null;       // ボスビット用テキスト

    /// <summary>
    /// SetBitSprite uses ON for bits that are 1 and OFF for bits that are 0.
    /// </summary>
    public Sprite GI_BitSpriteON = null;        // ビット表示大ナンバー
    public Sprite GI_BitSpriteOFF = null;       // ビット表示小ナンバー

    public Sprite GI_NumSprite_00 = null;       // ビットボール表示ナンバー"0"のWHITE用
    public Sprite GI_NumSprite_01 = null;       // ビットボール表示ナンバー"1"のWHITE用
    public Sprite GI_NumSprite_02 = null;       // ビットボール表示ナンバー"2"のWHITE用
    public Sprite GI_NumSprite_03 = null;       // ビットボール表示ナンバー"3"のWHITE用
    public Sprite GI_NumSprite_04 = null;       // ビットボール表示ナンバー"4"のWHITE用
    public Sprite GI_NumSprite_05 = null;       // ビットボール表示ナンバー"5"のWHITE用
    public Sprite GI_NumSprite_06 = null;       // ビットボール表示ナンバー"6"のWHITE用
    public Sprite GI_NumSprite_07 = null;       // ビットボール表示ナンバー"7"のWHITE用
    public Sprite GI_NumSprite_08 = null;       // ビットボール表示ナンバー"8"のWHITE用
    public Sprite GI_NumSprite_09 = null;       // ビットボール表示ナンバー"9"のWHITE用
    /// <summary>
    /// These fill slots 10–15 when the chapter is not in hex mode.
    /// </summary>
    public Sprite GI_NumSprite_10 = null;       // ビットボール表示ナンバー"10"のWHITE用
    public Sprite GI_NumSprite_11 = null;       // ビットボール表示ナンバー"11"のWHITE用
    public Sprite GI_NumSprite_12 = null;       // ビットボール表示ナンバー"12"のWHITE用
    public Sprite GI_NumSprite_13 = null;       // ビットボール表示ナンバー"13"のWHITE用
    public Sprite GI_NumSprite_14 = null;       // ビットボール表示ナンバー"14"のWHITE用
    public Sprite GI_NumSprite_15 = null;       // ビットボール表示ナンバー"15"のWHITE用

    /// <summary>
    /// These fill slots 10–15 in hex mode.
    /// </summary>
    public Sprite GI_NumSprite_0A = null;       // ビットボール表示ナンバー"A"のWHITE用
    public Sprite GI_NumSprite_0B = null;       // ビットボール表示ナンバー"B"のWHITE用
    public Sprite GI_NumSprite_0C = null;       // ビットボール表示ナンバー"C"のWHITE用
    public Sprite GI_NumSprite_0D = null;       // ビットボール表示ナンバー"D"のWHITE用
    public Sprite GI_NumSprite_0E = null;       // ビットボール表示ナンバー"E"のWHITE用
    public Sprite GI_NumSprite_0F = null;       // ビットボール表示ナンバー"F"のWHITE用

    // メンバー変数
    [HideInInspector] public GameObject GL_BitBallTop = null;       // ビットボールトップレイヤー
    /// <summary>
    /// Reference point for GL_Distance.
    /// </summary>
    [HideInInspector] public Vector3 GL_BitRoboPos = Vector3.zero;  // ビットロボ位置
    [HideInInspector] public BIT_TYPE GL_BitType = BIT_TYPE.BIT_1;  // タイプ情報
    [HideInInspector] public int GL_BallNumber = 0;                 // ビットボールのナンバー
    /// <summary>
    /// Recomputed every Update while the ball is alive.
    /// </summary>
    [HideInInspector] public float GL_Distance = 0.0f;              // ビットロボとの距離
    /// <summary>
    /// True while the ball's world Y is below CommonConsts.GL_VisiblePosY.
    /// </summary>
    [HideInInspector] public bool GL_Visible = false;               // ビットボール可視化
    [HideInInspector] public bool GL_LockOn = false;                // ロックオンするかどうか

    /// <summary>
    /// Base scale from the subclass; SetScale multiplies it by the chapter's BallScale, and it also
    /// sizes the boss text.
    /// </summary>
    [HideInInspector] public float GL_Scale = 0.0f;                         // 大きさ
    /// <summary>
    /// Rest Y of the number sprite, recorded once and restored when the bits are shown.
    /// </summary>
    [HideInInspector] public float GL_NumberPosY = 0.0f;                    // 番号表示のY座標
    [HideInInspector] public bool GL_BossMode = false;                      // ボスモードかどうか
    [HideInInspector] public bool GL_IsHexaMode = false;                    // 16進数モードかどうか。
    [HideInInspector] public bool GL_isStealth = false;                     // ボールのステルスモードか
    [HideInInspector] public ChapterParameter GL_ChapterParam;              // チャプター情報
    /// <summary>
    /// One renderer per bit; index 0 is the least significant bit.
    /// </summary>
    [HideInInspector] public SpriteRenderer[] GL_BitSprite = null;          // ビット表示
    /// <summary>
    /// Sixteen sprites indexed by ball number; slots 10–15 are swapped on each init to match the
    /// chapter's mode.
    /// </summary>
    [HideInInspector] public Sprite[] GL_NumberSprite = null;               // 表示するナンバースプライト
    [HideInInspector] public SceneBase GL_SceneMan = null;                  // シーンマネージャ
    [HideInInspector] public Canvas GL_BossCanvas = null;                   // ボスキャンバス
    /// <summary>
    /// Created on the first boss init and reused after that.
    /// </summary>
    [HideInInspector] public Text GL_BossText = null;                       // ボステキスト
    [HideInInspector] public Vector3 GL_BossTextScale = Vector3.zero;       // 大きさ
    [HideInInspector] public ParticleSystem GL_DestroyEffect = null;        // 消滅エフェクト
    [HideInInspector] public ParticleSystem GL_BossDestroyEffect = null;    // ボス消滅エフェクト

    // プライベート変数
    private bool PV_IsInit = false;             // はじめたに一回行いたい処理
    /// <summary>
    /// Gates Update and FixedUpdate; InitBitBall sets it and DestroyBall clears it.
    /// </summary>
    private bool PV_IsLiving = false;           // 生きているかどうか。
    /// <summary>
    /// Set by InitBitBall and cleared once FixedUpdate has applied the push.
    /// </summary>
    private bool PV_ForceFlag = false;          // 力を加えるかどうか
    /// <summary>
    /// The shadow's original X scale, captured once; every later shadow scale is a multiple of it.
    /// </summary>
    private float PV_InitShadowScale = 0.0f;      // 影の初期スケール
    /// <summary>
    /// Push applied once by FixedUpdate after each InitBitBall.
    /// </summary>
    private Vector2 PV_InitForce = Vector2.zero;// 初期移動ベクトル

    // 初期化
    private void Start ()
    {
        // 初期化処理はInitBitBallで行う。
    }

    // 移動処理
    private void Update() 
    {
        // 生きていなかったら何もしない
        if(!PV_IsLiving) return;

        // 見えているかどうか
        if (gameObject.transform.position.y < CommonConsts.GL_VisiblePosY)
        {
            // The ball is visible while it is below the threshold height.
            GL_Visible = true;
        }
        else
        {
            GL_Visible = false;
        }

        // Distance to the robo position passed to InitBitBall.
        GL_Distance = Vector3.Distance(GL_BitRoboPos, gameObject.transform.position);
        // Content and shadow were reparented in InitBitBall, so they do not follow the ball on
        // their own and are moved here every frame.
        GI_ContentTop.transform.localPosition = gameObject.transform.localPosition;
        GI_Shadow.transform.localRotation = gameObject.transform.localRotation;
        GI_Shadow.transform.localPosition = gameObject.transform.localPosition + PV_ShadowPos;
        if (GL_BossMode)
        {
            // Boss text lives on a canvas and follows the ball's world position.
            GL_BossText.gameObject.transform.position = gameObject.transform.position;
        }

        // オートロックオン判定
        GL_SceneMan.CheckAutoLockOn(this);
    }

    /// <summary>
    /// The one-time push is applied in the physics step.
    /// </summary>
    private void FixedUpdate ()
    {
        // 生きていなかったら何もしない
        if(!PV_IsLiving) return;

        // 移動力を加える
        if (PV_ForceFlag)
        {
            // AddForce uses the default ForceMode2D.Force for one step, and the spin is a random
            // -40 to 40 degrees per second.
            Rigidbody2D _rigidbody = gameObject.GetComponent<Rigidbody2D>();
            _rigidbody.AddForce(PV_InitForce);
            _rigidbody.angularVelocity = Random.Range(-40.0f, 40.0f);
            // Cleared so each InitBitBall gives exactly one push.
            PV_ForceFlag = false;
        }
    }

    //------------------------------
    // 初期化処理
    // アトム制御クラスやバウンドトップ情報は生成時ではなくステージ開始時に登録されるので、
    // 初期化はそのタイミングで生成を行う
    //------------------------------
    public void InitBitBall(SceneBase sceneman, GameObject top, Vector3 robopos, int number, ChapterParameter stage, Vector2 init_force, Canvas bosscan)
    {
        // バウンドTopレイヤーを保存しておく
        GL_SceneMan = sceneman;
        GL_BitBallTop = top;
        GL_BitRoboPos = robopos;
        GL_BallNumber = number;
        GL_ChapterParam = stage;
        GL_Visible = false;
        GL_LockOn = false;
        GL_BossCanvas = bosscan;
        PV_InitForce = init_force;
        // Asks FixedUpdate for the push again on every reuse of the ball.
        PV_ForceFlag = true;

        // First-time setup: InitBallType runs here, so subclass values exist before the number
        // display below reads them.
        if(!PV_IsInit)
        {
            // 最初に一回
            PV_InitShadowScale = GI_Shadow.transform.localScale.x;
            // 親を下位層に変更
            GI_ContentTop.transform.SetParent(GL_BitBallTop.transform, true);
            // worldPositionStays true keeps the parts where they are in the world while they move
            // under the top layer.
            GI_Shadow.transform.SetParent(GL_BitBallTop.transform, true);
            // ナンバースプライトを格納
            GL_NumberSprite = new Sprite[16];
            // Slots 0–9 are the same in both modes and are filled only once.
            GL_NumberSprite[0x00] = GI_NumSprite_00;
            GL_NumberSprite[0x01] = GI_NumSprite_01;
            GL_NumberSprite[0x02] = GI_NumSprite_02;
            GL_NumberSprite[0x03] = GI_NumSprite_03;
            GL_NumberSprite[0x04] = GI_NumSprite_04;
            GL_NumberSprite[0x05] = GI_NumSprite_05;
            GL_NumberSprite[0x06] = GI_NumSprite_06;
            GL_NumberSprite[0x07] = GI_NumSprite_07;
            GL_NumberSprite[0x08] = GI_NumSprite_08;
            GL_NumberSprite[0x09] = GI_NumSprite_09;
            // タイプ情報を初期化する
            InitBallType();

            // 数字のY座標をメモしておく
            if(GL_BossMode) GL_NumberPosY = GI_NumberHigh.transform.localPosition.y;
            else GL_NumberPosY = GI_Number.transform.localPosition.y;

            // Later inits skip the block above.
            PV_IsInit = true;
        }

        // Read on every init because a reused ball can move to a chapter with a different mode.
        GL_IsHexaMode = GL_ChapterParam.HexaMode;

        // ステルスかどうか
        if(GL_ChapterParam.BitVisible) GL_isStealth = false;
        else GL_isStealth = true;

        // 数字スプライトをチャプターの進行状況によって切り替える
        if (!GL_ChapterParam.HexaMode)
        {
            // Decimal mode: number 12 shows GI_NumSprite_12, while hex mode shows GI_NumSprite_0C
            // for the same number.
            GL_NumberSprite[0x0A] = GI_NumSprite_10;
            GL_NumberSprite[0x0B] = GI_NumSprite_11;
            GL_NumberSprite[0x0C] = GI_NumSprite_12;
            GL_NumberSprite[0x0D] = GI_NumSprite_13;
            GL_NumberSprite[0x0E] = GI_NumSprite_14;
            GL_NumberSprite[0x0F] = GI_NumSprite_15;
        }
        else
        {
            GL_NumberSprite[0x0A] = GI_NumSprite_0A;
            GL_NumberSprite[0x0B] = GI_NumSprite_0B;
            GL_NumberSprite[0x0C] = GI_NumSprite_0C;
            GL_NumberSprite[0x0D] = GI_NumSprite_0D;
            GL_NumberSprite[0x0E] = GI_NumSprite_0E;
            GL_NumberSprite[0x0F] = GI_NumSprite_0F;
        }

        // ナンバーの初期化
        if (!GL_BossMode)
        {
            // Non-boss numbers must be 0–15 to index the sprite array.
            GI_Number.sprite = GL_NumberSprite[GL_BallNumber];
        }
        else
        {
            // Boss balls hide the digit sprites and show the number as text.
            GI_NumberLow.gameObject.SetActive(false);
            GI_NumberHigh.gameObject.SetActive(false);
            // The text object is created on the first boss init only.
            if (GL_BossText == null)
            {
                GameObject _obj = Instantiate(GI_BossText);
                _obj.transform.SetParent(GL_BossCanvas.transform, false);
                GL_BossText = _obj.GetComponent<Text>();
                GL_BossTextScale = GL_BossText.transform.localScale;
            }
            GL_BossText.gameObject.SetActive(true);
            // The text is scaled by GL_Scale × 0.95 of its original scale; for a GL_Scale of 1.6
            // that is 1.52 times.
            GL_BossText.transform.localScale = GL_BossTextScale * (GL_Scale * 0.95f);
            // The text is placed on the ball, then set in decimal or as two-digit uppercase hex
            // ("X2"); 200 gives "200" or "C8".
            GL_BossText.transform.position = gameObject.transform.position;

            if (!GL_ChapterParam.HexaMode)
                GL_BossText.text = GL_BallNumber.ToString();
            else
                GL_BossText.text = GL_BallNumber.ToString("X2");
        }

        // Must come after GL_BallNumber is set, since the bit pattern is read from it.
        SetBitSprite();

        // 生存
        PV_IsLiving = true;

        // The ball and its reparented parts are turned on again, since DestroyBall may have hidden
        // them.
        gameObject.SetActive(true);
        GI_ContentTop.SetActive(true);
        GI_Shadow.SetActive(true);
        GI_ContentTop.transform.localPosition = gameObject.transform.localPosition;
        GI_Shadow.transform.localPosition = gameObject.transform.localPosition + PV_ShadowPos;
        // The scale tween starts from the current scale, which after an animated DestroyBall is
        // zero.
        SetScale(GL_Scale);
    }

    //------------------------------
    // 初期化処理
    //------------------------------
    public virtual void InitBallType()
    {
        // 各種派生クラスで実装する
    }

    //------------------------------
    // スケール設定
    //------------------------------
    public void SetScale(float type_scale)
    {
        // 大きさの設定
        float _balltotalscale = (GL_ChapterParam.BallScale * type_scale);
        // For example, BallScale 1.0 × type_scale 1.2 gives 1.2, and a shadow that started at 0.5
        // goes to 0.6; all three tween over 0.2 s.
        float _shadowscale = PV_InitShadowScale * _balltotalscale;

        gameObject.transform.DOScale(_balltotalscale, DEF_BALL_APPEAR_DURATION);
        GI_ContentTop.transform.DOScale(_balltotalscale, DEF_BALL_APPEAR_DURATION);
        GI_Shadow.transform.DOScale(_shadowscale, DEF_BALL_APPEAR_DURATION);
    }

    //------------------------------
    // ビットビジビリティ設定
    //------------------------------
    public void SetBitSprite()
    {
        // Bits follow the chapter's visibility setting, except on boss balls, where they are
        // always shown.
        if(!GL_BossMode)
        {
            // ビットビジビリティ設定
            SetBitVisible(GL_ChapterParam.BitVisible);
        }
        else
        {
            SetBitVisible(true);
        }
        // The mask doubles each step to test bit i. Number 5 (binary 101) on three bits gives
        // index 0 ON, 1 OFF and 2 ON; bits beyond the array are not shown.
        int _binary = 0x01;
        for (int i = 0; i < GL_BitSprite.Length; i++)
        {
            if ((GL_BallNumber & _binary) == 0)
            {
                GL_BitSprite[i].sprite = GI_BitSpriteOFF;
            }
            else
            {
                GL_BitSprite[i].sprite = GI_BitSpriteON;
            }
            _binary = _binary * 2;
        }
    }

    //------------------------------
    // ビットボール削除
    //------------------------------
    public void DestroyBall(bool anime, bool effect, bool boss)
    {
        // 生存状況
        PV_IsLiving = false;

        // Shared effect objects are moved to the ball's local position and replayed.
        if(effect)
        {
            if (boss)
            {
                GL_BossDestroyEffect.gameObject.SetActive(true);
                GL_BossDestroyEffect.gameObject.transform.localPosition = gameObject.transform.localPosition;
                GL_BossDestroyEffect.Play(true);
            }
            else
            {
                GL_DestroyEffect.gameObject.SetActive(true);
                GL_DestroyEffect.gameObject.transform.localPosition = gameObject.transform.localPosition;
                GL_DestroyEffect.Play(true);
            }
        }

        // アニメ演出なしか？
        if(!anime)
        {
            // 表示を消しておく
            GI_ContentTop.SetActive(false);
            // Without animation, every part is hidden at once.
            GI_Shadow.SetActive(false);
            gameObject.SetActive(false);
            if(GL_BossText != null) GL_BossText.gameObject.SetActive(false);
        }
        else
        {
            // スケールアニメーション
            GI_ContentTop.transform.DOScale(0.0f, DEF_BALL_HIDE_DURATION);
            GI_Shadow.transform.DOScale(0.0f, DEF_BALL_HIDE_DURATION);
            // Update has already stopped, so the parts shrink where they are over 0.3 s and are
            // hidden when the tween completes.
            gameObject.transform.DOScale(0.0f, DEF_BALL_HIDE_DURATION).OnComplete (
                () => {
                    // 表示を消しておく
                    GI_ContentTop.SetActive(false);
                    GI_Shadow.SetActive(false);
                    gameObject.SetActive(false);
                    if (GL_BossText != null) GL_BossText.gameObject.SetActive(false);
                });
        }
    }

    //------------------------------
    // ビットポール表示
    //------------------------------
    public void SetBitVisible(bool visible)
    {
        // Hidden bits also move the non-boss number to the local origin, the ball's center.
        if(!visible)
        {
            // ビット非表示
            for (int i = 0; i < GL_BitSprite.Length; i++)
            {
                // ビット表示を非アクティブ
                GL_BitSprite[i].gameObject.SetActive(false);
            }
            // 番号を中央に表示する。
            if(GL_BossMode)
            {
            }
            else
            {
                // Boss mode leaves the number position as it is.
                GI_Number.transform.localPosition = Vector3.zero;
            }
        }
        else
        {
            // ビット表示
            for (int i = 0; i < GL_BitSprite.Length; i++)
            {
                // ビット表示をアクティブ
                GL_BitSprite[i].gameObject.SetActive(true);
            }

            // 番号をあるべき位置に戻す
            if (GL_BossMode)
            {
            }
            else
            {
                // Restores only Y to the recorded rest value and keeps X and Z.
                Vector3 _numberpos = GI_Number.transform.localPosition;
                _numberpos.y = GL_NumberPosY;
                GI_Number.transform.localPosition = _numberpos;
            }
        }
    }
}
