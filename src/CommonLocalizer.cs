/*
 * Loads localized strings from one tab-separated file and serves them by category, item, page and
 * language index. Init runs once on first use: it creates the listener lists and parses the file
 * into entries, each holding one text per language column. Lookups call Init themselves, so they
 * work before any explicit setup. The language index starts at Japanese. ChoiceLocalize sets it
 * from the device language, and SetLocalizeIndex sets it directly and then refreshes every
 * registered TextLocalizer and Delegater.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


//-------------------------------------
// 多言語対応共通パラメータ
//-------------------------------------
public static class CommonLocalizer
{
	/// <summary>
	/// These values index both PV_CounryName and each entry's Text list, so their order must match
	/// the language columns in the file.
	/// </summary>
	public const int DEF_LOC_JPN = 0;		// Japanese
	public const int DEF_LOC_ENG = 1;		// English
	public const int DEF_LOC_CHN_T = 2;		// Chinese(Taiwan)
	public const int DEF_LOC_CHN_S = 3;		// Chinese(Simpled)
	public const int DEF_LOC_KOR = 4;		// Korean
	public const int DEF_LOC_FRA = 5;		// French
	public const int DEF_LOC_ITA = 6;		// Italian
	public const int DEF_LOC_GER = 7;		// German
	public const int DEF_LOC_SPA = 8;		// Spain

	public const string DEF_CATEGORY_TITLE      = "TITLE";
	public const string DEF_CATEGORY_SELECT     = "SELECT";
	public const string DEF_CATEGORY_GAME       = "GAME";

	/// <summary>
	/// Ordered to match the DEF_LOC_ constants; LocalizeCountryName indexes it with the current
	/// language.
	/// </summary>
	private static List<string> PV_CounryName = new List<string>() {
		"JPN",
		"ENG",
		"CHN_T",
		"CHN_S",
		"KOR",
		"FRA",
		"ITA",
		"GER",
		"SPA"
	};

	/// <summary>
	/// Both lists are created only by Init, so AddTextLocalizer, AddTextDelegater and
	/// SetLocalizeIndex need Init to have run first.
	/// </summary>
	private static List<TextLocalizer> PV_ArrLoc = null;
	private static List<Delegater> PV_ArrProc = null;


	public struct stLocalizeText
	{
		public string Category;
		public string Item;
		public int Page;
		public string MacroID;
		public List<string> Text;
	}

	private static List<stLocalizeText> PV_Text = null;
	private static bool PV_IsInit = false;
	private static int PV_Local = DEF_LOC_JPN;

	/// <summary>
	/// Column positions in a file row: category, item, page and macro, then one column per language
	/// from index 4 onward.
	/// </summary>
	private const int DEF_INDEX_CATEGORY = 0;
	private const int DEF_INDEX_ITEM     = 1;
	private const int DEF_INDEX_PAGE     = 2;
	private const int DEF_INDEX_MACRO    = 3;
	private const int DEF_INDEX_TEXTARRAY = 4;

	private const string DEF_COMMENT_LINE = "#";



	//-------------------------------------
	// 初期化
	//-------------------------------------
	public static void Init()
	{
		if (PV_IsInit)
		{
			return;
		}
		PV_IsInit = true;

		PV_ArrLoc = new List<TextLocalizer>();
		PV_ArrProc = new List<Delegater>();

		InitLocalizer("TryBit2_Text");
	}



	//-------------------------------------
	// TextLocalizerの一部をクリア
	//-------------------------------------
	public static void ClearTextList()
	{
		// The null checks allow a call before Init. After Init it empties both listener lists and
		// leaves the loaded text untouched.
		if (PV_ArrLoc != null)
		{
			PV_ArrLoc.Clear();
		}
		if (PV_ArrProc != null)
		{
			PV_ArrProc.Clear();
		}
	}



	//-------------------------------------
	// TextLocalizerの追加
	//-------------------------------------
	public static void AddTextLocalizer(TextLocalizer target)
	{
		// Duplicates are ignored, so a component registered twice is still refreshed only once per
		// language change.
		if (PV_ArrLoc.Contains(target))
		{
			return;
		}
		PV_ArrLoc.Add(target);
	}



	//-------------------------------------
	// TextLocalizerの追加
	//-------------------------------------
	public static void AddTextDelegater(Delegater proc)
	{
		if (PV_ArrProc.Contains(proc))
		{
			return;
		}
		PV_ArrProc.Add(proc);
	}



	//-------------------------------------
	// 現在localize中の国名（ＪＰＮ、ＥＮＧ、等）
	//-------------------------------------
	public static string LocalizeCountryName()
	{
		Init();
		return PV_CounryName[PV_Local];
	}



	//-------------------------------------
	// 構造体サーチ
	//-------------------------------------
	public static int GetCategoryItemCount(string category, string item)
	{
		int count = 0;

		Init();
		// Counts every entry that matches both category and item across all pages. For example, an
		// item stored on pages 0, 1 and 2 gives 3.
		foreach (stLocalizeText stl in PV_Text)
		{
			if (stl.Category.Equals(category) == false)
			{
				continue;
			}
			if (stl.Item.Equals(item) == false)
			{
				continue;
			}

			count++;
		}

		return count;
	}



	//-------------------------------------
	// テキストの取得
	//-------------------------------------
	public static string GetText(string category, string item)
	{
		string macro = string.Empty;

		// Page defaults to 0, which is also the page given to rows with an empty page column.
		return ChoiceTextData(category, item, 0, ref macro);
	}

	public static string GetText(string category, string item, int page)
	{
		string macro = string.Empty;

		return ChoiceTextData(category, item, page, ref macro);
	}

	public static string GetText(string category, string item, int page, ref string macro)
	{
		return ChoiceTextData(category, item, page, ref macro);
	}



	//-------------------------------------
	// テキストの取得
	//-------------------------------------
	private static string ChoiceTextData(string category, string item, int page, ref string macro)
	{
		Init();
		// A linear scan that returns the first entry matching category, item and page. The ref
		// macro is overwritten only on a match; otherwise it keeps what the caller passed in.
		foreach (stLocalizeText stl in PV_Text)
		{
			if (stl.Category.Equals(category) == false)
			{
				continue;
			}
			if (stl.Item.Equals(item) == false)
			{
				continue;
			}
			if (stl.Page != page)
			{
				continue;
			}

			macro = stl.MacroID;
			// Indexes by the current language, so a row with fewer text columns than that index
			// throws here.
			return stl.Text[PV_Local];
		}

		// A missing key returns a visible marker string instead of null.
		return "★★★Text not found.★★★";
	}



	//-------------------------------------
	// 言語ファイルの読み込み
	//-------------------------------------
	private static void InitLocalizer(string filename)
	{
		// An existing list is cleared so that every entry comes from this file alone.
		if (PV_Text != null)
		{
			PV_Text.Clear();
		}
		else
		{
			PV_Text = new List<stLocalizeText>();
		}

		List<List<string>> lines = null;
		TsvFileReader tfr = new TsvFileReader();
		tfr.ReadTsvFile(filename, ref lines);

		foreach (List<string> arr in lines)
		{
			string header = arr[DEF_INDEX_CATEGORY];
			// Rows whose first column is # or empty are skipped.
			if (header.Equals(DEF_COMMENT_LINE))
			{
				continue;
			}
			if (header.Equals(string.Empty))
			{
				continue;
			}

			stLocalizeText stl = new stLocalizeText();

			stl.Category = arr[DEF_INDEX_CATEGORY];
			stl.Item = arr[DEF_INDEX_ITEM];
			stl.MacroID = arr[DEF_INDEX_MACRO];

			// An empty page column means page 0. Any other value must parse as an int, or
			// int.Parse throws and loading stops.
			if (arr[DEF_INDEX_PAGE].Equals(string.Empty))
			{
				stl.Page = 0;
			}
			else
			{
				stl.Page = int.Parse(arr[DEF_INDEX_PAGE]);
			}

			List<string> texts = new List<string>();
			for (int i = DEF_INDEX_TEXTARRAY; i < arr.Count; i++)
			{
				// Turns the two-character sequence backslash-n in a cell into a real newline, so
				// Line1\nLine2 becomes two lines.
				texts.Add(arr[i].Replace("\\n", "\n"));
			}
			stl.Text = texts;
			PV_Text.Add(stl);
		}
	}



	//-------------------------------------
	// Localize設定
	//-------------------------------------
	public static void ChoiceLocalize()
	{
		// Only Japanese and the Chinese variants get their own index. Every other system language
		// falls back to English, including those with DEF_LOC_ constants such as Korean. Plain
		// Chinese is treated as Simplified.
		int local = DEF_LOC_ENG;

		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				local = DEF_LOC_JPN;
				break;

			case SystemLanguage.Chinese:
				local = DEF_LOC_CHN_S;
				break;

			case SystemLanguage.ChineseSimplified:
				local = DEF_LOC_CHN_S;
				break;

			case SystemLanguage.ChineseTraditional:
				local = DEF_LOC_CHN_T;
				break;

			default:
				local = DEF_LOC_ENG;
				break;
		}

		PV_Local = local;
	}



	//-------------------------------------
	// 言語設定の取得
	//-------------------------------------
	public static int GetLocalizeIndex()
	{
		return PV_Local;
	}



	//-------------------------------------
	// 言語設定の取得
	//-------------------------------------
	public static void SetLocalizeIndex(int index)
	{
		// There is no range check, so an index outside the DEF_LOC_ values makes later lookups
		// throw. Null listener entries are skipped during the refresh.
		PV_Local = index;

		for (int i = 0; i < PV_ArrLoc.Count; i++)
		{
			if (PV_ArrLoc[i] != null)
			{
				PV_ArrLoc[i].SetLocalizeText();
			}
		}

		for (int i = 0; i < PV_ArrProc.Count; i++)
		{
			if (PV_ArrProc[i] != null)
			{
				PV_ArrProc[i].Invoke();
			}
		}
	}
}
