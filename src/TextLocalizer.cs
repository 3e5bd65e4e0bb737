//---------------------------------
//	　テキスト言語指定
//---------------------------------
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

/// <summary>
/// Applies the current language's font, size and line spacing to the Text on this object, and when
/// asked also its text, taken either from CommonLocalizer or from a Resources text file.
/// </summary>
public class TextLocalizer : MonoBehaviour
{
    // 言語データパス
    private const string DEF_PATH = "TextData/";

	// 自動反映するかどうか（コードから言語を変更するときはfalse.有効にするとUIエディタから設定してあるテキストが表示される）
	public bool GI_AutoSet = false;

	// 外部からテキストファイルを読み込むかどうか
	public bool GI_LoadFromFile = false;

	// プラットフォームによって言語ファイルとして指定する場合
	public bool GI_FileByPlatform = false;

	// カテゴリ
	public string GI_Category;

	// アイテム
	public string GI_Item;

	// ページ
	public int GI_Page = 0;

	// フォントファイル(JPN)
	public Font GI_FontFile_JPN = null;
	public Font GI_FontFile_ENG = null;
	public Font GI_FontFile_CHNS = null;
	public Font GI_FontFile_CHNT = null;
	public Font GI_FontFile_KOR = null;
	public Font GI_FontFile_FRA = null;
	public Font GI_FontFile_ITA = null;
	public Font GI_FontFile_GER = null;
	public Font GI_FontFile_SPA = null;

	// フォントサイズ
	public int GI_FontSize_JPN = 0;
	public int GI_FontSize_ENG = 0;
	public int GI_FontSize_CHNS = 0;
	public int GI_FontSize_CHNT = 0;
	public int GI_FontSize_KOR = 0;
	public int GI_FontSize_FRA = 0;
	public int GI_FontSize_ITA = 0;
	public int GI_FontSize_GER = 0;
	public int GI_FontSize_SPA = 0;

	//----------------------------------------
	// 行間調整値
	//----------------------------------------
	private bool PV_InitLineSpace = false;
	private float PV_LineSpace = 1.0f;

	//---------------------------------
	void Start()
	{
		// GI_AutoSet decides whether this first pass also sets the text; SetLocalizeText always
		// does.
		InitLocalizeText(GI_AutoSet);
	}

	//---------------------------------
	public void SetLocalizeText()
	{
		InitLocalizeText(true);
	}

	//---------------------------------
	private void InitLocalizeText(bool autoset)
	{
		Text uiText = GetComponent<Text>();

		// ターゲットフォント
		Font target_font = null;
		int target_font_size = 0;

		// Localize フォントの入替
		switch (CommonLocalizer.LocalizeCountryName())
		{
			case "JPN" :
				target_font = GI_FontFile_JPN;
				target_font_size = GI_FontSize_JPN;
				break;
			case "ENG" :
				target_font = GI_FontFile_ENG;
				target_font_size = GI_FontSize_ENG;
				break;
			case "CHN_T" :
				target_font = GI_FontFile_CHNT;
				target_font_size = GI_FontSize_CHNT;
				break;
			case "CHN_S" :
				target_font = GI_FontFile_CHNS;
				target_font_size = GI_FontSize_CHNS;
				break;
			case "KOR" :
				target_font = GI_FontFile_KOR;
				target_font_size = GI_FontSize_KOR;
				break;
			case "FRA" :
				target_font = GI_FontFile_FRA;
				target_font_size = GI_FontSize_FRA;
				break;
			case "ITA" :
				target_font = GI_FontFile_ITA;
				target_font_size = GI_FontSize_ITA;
				break;
			case "GER" :
				target_font = GI_FontFile_GER;
				target_font_size = GI_FontSize_GER;
				break;
			case "SPA" :
				target_font = GI_FontFile_SPA;
				target_font_size = GI_FontSize_SPA;
				break;
			// An unknown language leaves the font null and the size 0.
			default :
				break;
		}

		// フォント設定
		if (target_font != null) {
			uiText.font = target_font;
		} else {
			// With no font assigned for this language, Unity's built-in Arial is used.
			uiText.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
		}
		// A size of 0 means the Text keeps its current size.
		if (target_font_size != 0) {
			uiText.fontSize = target_font_size;
		}

		// 行間設定
		if (!PV_InitLineSpace) {
			// 初期値を保存しておく
			PV_InitLineSpace = true;
			// Records the editor-set spacing only once, and every later call restores it first, so
			// the adjustments below never stack over repeated language changes.
			PV_LineSpace	 = uiText.lineSpacing;
		}
		uiText.lineSpacing = PV_LineSpace;

		// Localize フォントに伴う見栄え調整

		// Latin用フォントを使用している場合、補正をかける
		if(uiText.font.name.Equals("Montserrat-SemiBold")){
			// Montserrat-SemiBold is capped at 1.0 and Arial always gets a fixed 1.1; any other
			// font keeps the restored spacing.
			if(uiText.lineSpacing > 1.0f){
				uiText.lineSpacing = 1.0f;
			}
		}
		// Arialフォントを使用している場合、補正をかける
		else if(uiText.font.name.Equals("Arial")) 
        {
			uiText.lineSpacing = 1.1f;
		}

		
		// Without autoset only font, size and spacing change, and the text stays as set in the
		// editor.
		if (autoset) {
			if (!GI_LoadFromFile) {
				// Localize Text設定
				setTextString();
			} else {
				// ファイルから取得
				setTextFromFile();
			}
		}

        // Delegater
		CommonLocalizer.AddTextLocalizer(this);
	}

	//---------------------------------
	public void setTextString()
	{
		Text uiText = GetComponent<Text>();
		uiText.text = CommonLocalizer.GetText(GI_Category, GI_Item, GI_Page);
	}
    
	//---------------------------------
	public void setTextString(int page)
	{
		// Stores the page so later refreshes use it, then updates the text.
		GI_Page = page;
		setTextString();
	}

	//---------------------------------
	public void setTextFromFile()
	{
		int page = GI_Page;
		if (GI_FileByPlatform) {
			// Platform files ignore GI_Page and use the DEF_PLATFORM.IOS value as the page.
			page = (int)DEF_PLATFORM.IOS;
		}

		// テキスト取得
		Text uiText		= GetComponent<Text>();
		string fileName = CommonLocalizer.GetText(GI_Category, GI_Item, page);
		// The localized string is a file name under Resources/TextData, and that asset must exist,
		// because a failed load leaves data null.
		TextAsset data	= Resources.Load(DEF_PATH + fileName) as TextAsset;
		StringReader sr = new StringReader(data.text);
		
		uiText.text		= sr.ReadToEnd();
		sr.Close();
	}

    //---------------------------------
    private void setLineSpacing(Text text)
    {
		// Raises any spacing below 1.0 to exactly 1.0; larger values stay as they are.
		if (text.lineSpacing < 1.0f) {
			text.lineSpacing = 1.0f;
        }
    }
}
