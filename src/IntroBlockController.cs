/*
 * Fills one tutorial page: it fetches the localized text for a tutor id and page, shows an
 * optional figure chosen by a macro keyword that the lookup returns with the text, swaps the next
 * button's sprite on the final page, and hands button taps back to the caller's delegate. InitPage
 * is the entry point and must run before the button is tapped, since the tap calls the delegate it
 * stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroBlockController : MonoBehaviour
{
    // macro
    private const string DEF_MACRO_BITBALL = "BITBALL";
    private const string DEF_MACRO_BITROBO = "BITROBO";
    private const string DEF_MACRO_LOCKON = "LOCKON";
    private const string DEF_MACRO_BINARY = "BINARY";
    private const string DEF_MACRO_HEXA = "HEXA";

    // Prefab
    public Text GI_TutorText;
    public RectTransform GI_FigureArea;
    public Button GI_NextButton;
    //
    public Sprite GI_NextSprite;
    public Sprite GI_CloseSprite;
    //
    public GameObject GI_MacroBitBall;
    public GameObject GI_MacroBitRobo;
    public GameObject GI_MacroLockon;
    public GameObject GI_MacroBinary;
    public GameObject GI_MacroHexa;

    // Member
    [HideInInspector]
    public int GL_Page;
    [HideInInspector]
    public Delegater GL_Delegate;

    ///////////////////////////////
    //初期化
    ///////////////////////////////
    //
    private void Start()
    {
    }

    ///////////////////////////////
    //設定：初期設定
    ///////////////////////////////
    //
    public void InitPage(int page, string tutor_id, Delegater func)
    {
        GL_Page = page;
        GL_Delegate = func;

        GameObject macro = null;

        string macro_string = string.Empty;
        // macro_string is filled through ref by the lookup; if it stays empty, no case below
        // matches and no figure is made.
        string text = CommonLocalizer.GetText(tutor_id, "TEXT", page, ref macro_string);

        GI_TutorText.text = text;

        switch (macro_string)
        {
            case DEF_MACRO_BITBALL: macro = GI_MacroBitBall; break;
            case DEF_MACRO_BITROBO: macro = GI_MacroBitRobo; break;
            case DEF_MACRO_LOCKON: macro = GI_MacroLockon; break;
            case DEF_MACRO_BINARY: macro = GI_MacroBinary; break;
            case DEF_MACRO_HEXA: macro = GI_MacroHexa; break;
        }

        if (macro != null)
        {
            // A new copy is made so the prefab itself is untouched; SetParent with false keeps the
            // copy's local layout inside the figure area rather than its world position.
            GameObject figure = Instantiate(macro);
            figure.SetActive(true);
            figure.transform.SetParent(GI_FigureArea, false);
        }


        // 最後のページだったら、Closeボタンにする
        int count = CommonLocalizer.GetCategoryItemCount(tutor_id, "TEXT");
        // page is zero-based: with count 3, page 2 gives 3 >= 3, so the button shows the close
        // sprite.
        if ((page + 1) >= count)
        {
            Image image = GI_NextButton.GetComponent<Image>();
            image.sprite = GI_CloseSprite;
        }

        // ボタンのイベントを登録
        GI_NextButton.onClick.AddListener(TapNextButton);
    }

    ///////////////////////////////
    //イベント：タップする
    ///////////////////////////////
    //
    private void TapNextButton()
    {
        // 先送り
        GL_Delegate();
    }


}
