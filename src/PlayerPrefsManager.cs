/*
 * Keeps the game's saved settings and progress in public fields and writes each change through to
 * PlayerPrefsElite, one string key per value. Init must run first. It loads every value once, and
 * when the first-run marker reads 0 it first calls ClearPlayerPrefs, which writes defaults through
 * the same setters. Each setter updates its field and writes the store in the same call, so the
 * field and the store stay in step. Of these methods, only SetPrefsPurchaseRemoveAds calls
 * SavePlayerPrefs itself. Remove-ads purchase results are also passed on to the IAP popup when it
 * is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;
using System.Text;

public class PlayerPrefsManager : MonoBehaviour
{
	//--------------------------------
	public const string PREF_FIRST_EXEC = "FIRST_EXEC";
	public const string PREF_CURRENT_CHAPTER = "CURRENT_CHAPTER";
	/// <summary>
	/// Prefix only: each chapter's key is this plus the chapter's ChapterStr, built in
	/// InitAllChapterStatus.
	/// </summary>
	public const string PREF_CHAPTER_STATUS = "CHAPTER_";
	public const string PREF_TUTORIAL_FLAG = "TUTOR_FLAG";
	public const string PREF_AUDIO_BGM_SWITCH = "AUDIO_BGM_SWITCH";
	public const string PREF_AUDIO_SE_SWITCH = "AUDIO_SE_SWITCH";
	public const string PREF_AUDIO_BGM_VOLUME = "AUDIO_BGM_VOLUME";
	public const string PREF_AUDIO_SE_VOLUME = "AUDIO_SE_VOLUME";
	public const string PREF_POW_MISSILE_SPEED = "POW_MISSILE_SPEED";
	public const string PREF_POW_LOCKON_COUNT = "POW_LOCKON_COUNT";
	public const string PREF_HIGH_SCORE = "HIGH_SCORE";
	public const string PREF_RANKING = "RANKING";
	public const string PREF_TOTAL_PLAYS = "TOTAL_PLAYS";
	public const string PREF_TOTAL_TIME = "TOTAL_TIME";
	public const string PREF_REVIEW_COUNT = "REVIEW_COUNT";
	public const string PREF_REVIEW_DAYTIME = "REVIEW_DAYTIME";
	public const string PREF_REVIEW_VERSION = "REVIEW_VERSION";
	public const string PREF_PURCHASE_REMOVEADS = "REMOVE_ADS";
	/// <summary>
	/// Written under PREF_PURCHASE_REMOVEADS by ClearPlayerPrefs; Init treats any stored value
	/// other than PURCHASE_KEYWORD_RMVADS, this one included, as not purchased.
	/// </summary>
	public const string PURCHASE_KEYWORD_NONE = "MADADESUYO";
	/// <summary>
	/// Only an exact match of this string in storage turns GL_PurchaseRemoveAds on in Init.
	/// </summary>
	public const string PURCHASE_KEYWORD_RMVADS = "KAIMASHITA_YO_RMVADS";
	public const string PREF_GAMEOVER_ADS_COUNT = "ADS_COUNT";
	public const string PREF_LOGINBONUS_DATE = "LOGIN_BONUS_DATE";
	public const string PREF_TOTAL_POINTS = "TOTAL_POINTS";
	public const string PREF_LOCALIZE_INDEX = "LOCALIZE";
	public const string PREF_POPUP_STEALTH = "POPUP_STEALTH";
	public const string PREF_POPUP_HEXA = "POPUP_HEXA";

	// 難易度監視用Key設定
	private const int DEF_ELITE_KEY_NORMAL   = 0;			// 通常モード
	/// <summary>
	/// These values go as the last argument of PlayerPrefsElite writes: 1 for the purchase string,
	/// 2 for scores, counters, power levels and review data, and 0 for settings, chapter and the
	/// first-run marker.
	/// </summary>
	private const int DEF_ELITE_KEY_PURCHASE = 1;			// アイテム購入判定フラグ
	private const int DEF_ELITE_KEY_ACHIVE   = 2;			// 実績解除フラグ

    //--------------------------------
	public PopupManager GI_PopupMan;
	public PopupIAPController GI_IAPCon;

	//--------------------------------
    public int		GL_Ranking				= -1;					// ゲームオーバー時のランキング

    /// <summary>
    /// Set true only by ClearPlayerPrefs, that is on a run where the first-run marker was 0;
    /// SetPrefsFirstLogin and the BONUS_CHECK debug mode turn it off.
    /// </summary>
    public bool		GL_IsFirst				= false;				// 初回フラグ
    public CHAPTER_ID GL_CurrentChapter;							// 現在のチャプターナンバー
	public bool GL_TutorFlag 				= false;				// チュートリアルクリアフラグ
	public bool GL_AudioBgmSwitch			= false;				// BGM ON OFF
	public bool GL_AudioSeSwitch			= false;				// SE ON OFF
	public float GL_AudioBgmVolume;									// BGM 音量
	public float GL_AudioSeVolume;									// Se 音量
	public int GL_MissileSpeed  			= 0;					// ミサイルスピード
	public int GL_LockOnCount;										// ロックオン数
	public int GL_HighScore					= 0;					// ベストスコア
	public int GL_TotalPlays				= 0;					// 起動回数
	public float GL_TotalTime				= 0f;					// プレイ時間
	public int GL_ReviewCount				= 0;					// レビューメッセージカウント
	public bool GL_IsReview					= false;				// レビューメッセージ表示なし
	public int GL_AdsCount					= 0;					// 広告表示カウント
	public bool GL_PurchaseRemoveAds		= false;				// 広告削除購入フラグ
	public string GL_LoginBonusDate			= string.Empty;			// ログインボーナスの日付
	public int GL_TotalPoints				= 0;					// 総合ポイント数
	public int GL_LocalizeIndex				= 0;					// 言語指定
	public POPUP_DISP GL_PopupDispStealth;							// ポップアップ表示有無
	public POPUP_DISP GL_PopupDispHexa;								// ポップアップ表示有無

	// プレンンス表示済みチェック用
	private bool	PV_IsInit						= false;			// 初期化チェック用



    //--------------------------------
    public void Init()
    {
		// Init runs only once per instance; later calls return without reloading, so fields
		// changed since the first call are not overwritten from storage.
		if (PV_IsInit) {
			return;
		}
		PV_IsInit = true;

		// Reset here; ClearPlayerPrefs sets it back to true when the marker check below finds 0.
		GL_IsFirst = false;

		// 初回サービスプレイ化チェック
		int firstExec = PlayerPrefsElite.GetInt(PREF_FIRST_EXEC);
		// A marker of 0 means SetPrefsFirstLogin has not stored 1 yet, so defaults are written
		// before any of the reads below.
		if( firstExec == 0 ){
			// 何らかの理由でゲームが正常起動でないためPrefsを初期化する
			CommonData.GL_IsFirstContact = true;
			ClearPlayerPrefs();
		}


		// チャプター情報取得
		GL_CurrentChapter = (CHAPTER_ID)PlayerPrefsElite.GetInt(PREF_CURRENT_CHAPTER);
		GL_TutorFlag = PlayerPrefsElite.GetBoolean(PREF_TUTORIAL_FLAG);

		// 難易度情報
		GL_MissileSpeed = PlayerPrefsElite.GetInt(PREF_POW_MISSILE_SPEED);
		GL_LockOnCount = PlayerPrefsElite.GetInt(PREF_POW_LOCKON_COUNT);
		GL_HighScore = PlayerPrefsElite.GetInt(PREF_HIGH_SCORE);
		GL_Ranking = PlayerPrefsElite.GetInt(PREF_RANKING);
		GL_TotalPlays = PlayerPrefsElite.GetInt(PREF_TOTAL_PLAYS);
		GL_TotalTime = PlayerPrefsElite.GetFloat(PREF_TOTAL_TIME);

		GL_TotalPoints = PlayerPrefsElite.GetInt(PREF_TOTAL_POINTS);

		// すべてのチャプターステータス情報を初期化
		InitAllChapterStatus();


		// BGM設定
		int bgm_switch = PlayerPrefsElite.GetInt(PREF_AUDIO_BGM_SWITCH);
		// The switches only go from false to true here; a stored 0 leaves the field at its false
		// initial value, which holds because Init runs once.
		if (bgm_switch != 0) {
			GL_AudioBgmSwitch = true;
		}
		int se_switch = PlayerPrefsElite.GetInt(PREF_AUDIO_SE_SWITCH);
		if (se_switch != 0) {
			GL_AudioSeSwitch = true;
		}
		GL_AudioBgmVolume = PlayerPrefsElite.GetFloat(PREF_AUDIO_BGM_VOLUME);
		GL_AudioSeVolume = PlayerPrefsElite.GetFloat(PREF_AUDIO_SE_VOLUME);

		// 広告削除フラグ
		GL_PurchaseRemoveAds = false;
		string purchase = PlayerPrefsElite.GetString(PREF_PURCHASE_REMOVEADS);
		// Calling Equals on the constant means a null or empty result does not throw and counts as
		// not purchased.
		if (PURCHASE_KEYWORD_RMVADS.Equals(purchase)) {
			GL_PurchaseRemoveAds = true;
		}

		// 広告表示カウント
		GL_AdsCount = PlayerPrefsElite.GetInt(PREF_GAMEOVER_ADS_COUNT);

		// ログインボーナスフラグ
		GL_LoginBonusDate = PlayerPrefsElite.GetString(PREF_LOGINBONUS_DATE);

		// レビュー表示確認
		GL_ReviewCount = PlayerPrefsElite.GetInt(PREF_REVIEW_COUNT);
		string review_time = PlayerPrefsElite.GetString(PREF_REVIEW_DAYTIME);
		// Any non-empty stored date, whatever its value, means the review prompt was already
		// shown.
		if ( !string.Empty.Equals(review_time) ) {
			GL_IsReview = true;
		}

		// ローカライズ設定
		GL_LocalizeIndex = PlayerPrefsElite.GetInt(PREF_LOCALIZE_INDEX);

		// ポップアップ表示設定
		GL_PopupDispStealth = (POPUP_DISP)PlayerPrefsElite.GetInt(PREF_POPUP_STEALTH);
		GL_PopupDispHexa = (POPUP_DISP)PlayerPrefsElite.GetInt(PREF_POPUP_HEXA);
    }

    //--------------------------------
    public void ClearPlayerPrefs()
    {
		// Resets the fields to defaults and writes the main ones through the setters; the
		// first-run marker is not written here, so it stays 0 until SetPrefsFirstLogin runs.
		GL_IsFirst = true;
		GL_CurrentChapter = CHAPTER_ID.TUTOR_BIT_1;
		GL_TutorFlag = false;
		GL_AudioBgmSwitch = true;
		GL_AudioSeSwitch = true;
		GL_AudioBgmVolume = 0.8f;
		GL_AudioSeVolume = 1.0f;

		GL_MissileSpeed = 0;
		GL_LockOnCount = 1;
		GL_HighScore = 0;
		GL_Ranking = -1;
		GL_TotalPlays = 0;
		GL_TotalTime = 0f;
		GL_ReviewCount = 0;
		GL_AdsCount = 0;
		GL_TotalPoints = 0;


		// Saveに回す初期化
		SetPrefsCurrentChapter(GL_CurrentChapter);
		SetPrefsTutorialFlag(GL_TutorFlag);
		SetPrefsMissileSpeed(GL_MissileSpeed);
		SetPrefsLockonCount(GL_LockOnCount);
		SetPrefsRank(GL_Ranking);
		// Both default volumes are non-zero, so these setters store the switches as 1 and both
		// audio channels start on.
		SetPrefsBgmSetting(GL_AudioBgmVolume);
		SetPrefsSeSetting(GL_AudioSeVolume);

		// A reset also replaces any stored purchase with the not-purchased keyword; the
		// GL_PurchaseRemoveAds field is left alone here and is set afterwards by Init.
		PlayerPrefsElite.SetString(PREF_PURCHASE_REMOVEADS, PURCHASE_KEYWORD_NONE, DEF_ELITE_KEY_PURCHASE);
		ClearReviewCount();
		SetGameOverAdsCount(GL_AdsCount);
    }

    //--------------------------------
    public void DebugPrefsDelete(int mode)
    {
		// TUTORIAL_RESET only empties the login-bonus date, which makes CheckLoginBonusDate return
		// true again, and leaves everything else as it is.
		if (mode == (int)DEF_DEBUG_MODE.TUTORIAL_RESET) {
			GL_LoginBonusDate = string.Empty;
			PlayerPrefsElite.SetString(PREF_LOGINBONUS_DATE, GL_LoginBonusDate);
			return;
		}

		GL_CurrentChapter = CHAPTER_ID.TUTOR_BIT_1;
		GL_TutorFlag = false;
		GL_AudioBgmSwitch = true;
		GL_AudioSeSwitch = true;
		GL_AudioBgmVolume = 0.8f;
		GL_AudioSeVolume = 1.0f;

		// Every other mode resets chapter, tutorial and audio. ALLDELETE also wipes the whole
		// PlayerPrefs store, and BONUS_CHECK starts at TUTOR_HEXA with the tutorial marked
		// cleared. Any other value gets just the common reset.
		switch (mode)
		{
			case (int)DEF_DEBUG_MODE.ALLDELETE :
				PlayerPrefs.DeleteAll();
				break;
			case (int)DEF_DEBUG_MODE.BONUS_CHECK :
				GL_IsFirst = false;
				GL_CurrentChapter = CHAPTER_ID.TUTOR_HEXA;
				GL_TutorFlag = true;
				break;
		}


		// Saveに回す初期化
		SetPrefsCurrentChapter(GL_CurrentChapter);
		// In ALLDELETE mode these writes run after DeleteAll, so chapter, tutorial and audio are
		// the only values written back.
		SetPrefsTutorialFlag(GL_TutorFlag);
		SetPrefsBgmSetting(GL_AudioBgmVolume);
		SetPrefsSeSetting(GL_AudioSeVolume);
    }

	//--------------------------------
	public void SetPrefsFirstLogin()
    {
		GL_IsFirst = false;
		// Stores 1 under the first-run key so the next Init skips ClearPlayerPrefs.
		PlayerPrefsElite.SetInt(PREF_FIRST_EXEC, 1, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetPrefsCurrentChapter(CHAPTER_ID chapter)
    {
		GL_CurrentChapter = chapter;
		PlayerPrefsElite.SetInt(PREF_CURRENT_CHAPTER, (int)GL_CurrentChapter, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetPrefsTutorialFlag(bool status)
    {
		GL_TutorFlag = status;
		PlayerPrefsElite.SetBoolean(PREF_TUTORIAL_FLAG, GL_TutorFlag, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	private void InitAllChapterStatus()
	{
		List<stChapter> list = CommonConsts.GetChapterList();

		// Loads each chapter's stored status into CommonConsts; a ChapterStr of "01", for example,
		// gives the key "CHAPTER_01".
		for (int i = 0; i < list.Count; i++) {
			// プレファレンス用文字列
			string key = PREF_CHAPTER_STATUS + list[i].ChapterStr;

			// ステータスのロード
			int status = PlayerPrefsElite.GetInt(key);
			// Whatever int is stored is cast straight to CHAPTER_STATUS.
			CommonConsts.SetChapterStatus(list[i].ChapterID, (CHAPTER_STATUS)status);
		}
	}

	//--------------------------------
	public void SetPrefsMissileSpeed(int level)
    {
		GL_MissileSpeed = level;
		PlayerPrefsElite.SetInt(PREF_POW_MISSILE_SPEED, level, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetPrefsLockonCount(int level)
    {
		GL_LockOnCount = level;
		PlayerPrefsElite.SetInt(PREF_POW_LOCKON_COUNT, level, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetPrefsBgmSetting(float vol)
    {
		int flag = 0;
		// The volume drives the switch. Exactly 0 stores switch 0 and turns BGM off; any other
		// value, such as 0.8, stores 1 and turns it on. The volume itself is stored either way.
		if (vol == 0) {
			GL_AudioBgmSwitch = false;
		} else {
			GL_AudioBgmSwitch = true;
			flag = 1;
		}
		GL_AudioBgmVolume = vol;
		PlayerPrefsElite.SetInt(PREF_AUDIO_BGM_SWITCH, flag, DEF_ELITE_KEY_NORMAL);
		PlayerPrefsElite.SetFloat(PREF_AUDIO_BGM_VOLUME, GL_AudioBgmVolume, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetPrefsSeSetting(float vol)
    {
		int flag = 0;
		// Same rule as the BGM setter, applied to the SE keys.
		if (vol == 0) {
			GL_AudioSeSwitch = false;
		} else {
			GL_AudioSeSwitch = true;
			flag = 1;
		}
		GL_AudioSeVolume = vol;
		PlayerPrefsElite.SetInt(PREF_AUDIO_SE_SWITCH, flag, DEF_ELITE_KEY_NORMAL);
		PlayerPrefsElite.SetFloat(PREF_AUDIO_SE_VOLUME, GL_AudioSeVolume, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetTotalPlays()
    {
		// Adds one to the in-memory count and writes the new total, so 4 becomes 5.
		GL_TotalPlays++;
		PlayerPrefsElite.SetInt(PREF_TOTAL_PLAYS, GL_TotalPlays, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetTotalTime(float time)
    {
		// Adds the given amount to the running total before storing it: 120.5 plus 30 stores
		// 150.5.
		GL_TotalTime += time;
		PlayerPrefsElite.SetFloat(PREF_TOTAL_TIME, GL_TotalTime, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetTotalPlaysNoPlus()
    {
		// Writes the current in-memory count as it is, without adding one.
		PlayerPrefsElite.SetInt(PREF_TOTAL_PLAYS, GL_TotalPlays, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetTotalTimeNoPlus(float time)
    {
		// Rewrites the stored total from GL_TotalTime unchanged; nothing is added.
		PlayerPrefsElite.SetFloat(PREF_TOTAL_TIME, GL_TotalTime, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetReviewCount()
    {
		GL_ReviewCount++;
		PlayerPrefsElite.SetInt(PREF_REVIEW_COUNT, GL_ReviewCount, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void ClearReviewCount()
    {
		GL_ReviewCount = 0;
		PlayerPrefsElite.SetInt(PREF_REVIEW_COUNT, GL_ReviewCount, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetPrefsReviewDayTime()
    {
		// Marks the prompt as shown, stores today's local date as yyyyMMdd and records the current
		// CommonData.GL_ReviewVersion, which ClearCheckReviewDayTime later compares against.
		GL_IsReview = true;

		// タイムセット
		PlayerPrefsElite.SetString(PREF_REVIEW_DAYTIME, System.DateTime.Now.ToString("yyyyMMdd"), DEF_ELITE_KEY_ACHIVE);

		// レビュー表示したバージョンを更新
		PlayerPrefsElite.SetFloat(PREF_REVIEW_VERSION, CommonData.GL_ReviewVersion, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void ClearCheckReviewDayTime()
    {
		// 評価済みバージョンチェック
		float ver = PlayerPrefsElite.GetFloat(PREF_REVIEW_VERSION);
		// A stored version below the current one means the prompt was shown for an earlier
		// version, so the date and the version are cleared and the prompt can appear again.
		if (ver < CommonData.GL_ReviewVersion) {

			// 評価促進文言クリア
			GL_IsReview = false;
			PlayerPrefsElite.SetString(PREF_REVIEW_DAYTIME, string.Empty, DEF_ELITE_KEY_ACHIVE);
			PlayerPrefsElite.SetFloat(PREF_REVIEW_VERSION, 0f, DEF_ELITE_KEY_ACHIVE);
		}
    }

	//--------------------------------
	public void SetPrefsPurchaseRemoveAds()
    {
		// If the purchase is already recorded this returns at once, so repeated purchase callbacks
		// neither rewrite the store nor notify the popup again.
		if (GL_PurchaseRemoveAds) {
			return;
		}
		Debug.Log("広告削除の購入が正常に完了しました");
		GL_PurchaseRemoveAds = true;

		PlayerPrefsElite.SetString(PREF_PURCHASE_REMOVEADS, PURCHASE_KEYWORD_RMVADS, DEF_ELITE_KEY_PURCHASE);
		// Flushes to disk right away rather than waiting for a later save.
		SavePlayerPrefs();

		// 購入ポップアップで開いているなら更新処理を行う
		if (GI_PopupMan.gameObject.activeSelf
			&& GI_PopupMan.GL_PopupType == POPUP_TYPE.REMOVE_ADS
			&& GI_IAPCon.gameObject.activeSelf) {
			// PurchaseComplete is called only when the popup manager is active and showing the
			// REMOVE_ADS popup and the IAP controller is active; otherwise the stored flag is the
			// only effect.
			GI_IAPCon.PurchaseComplete();
		}
    }

	// 購入失敗
	//--------------------------------
	public void FailedRemoveAds()
    {
		Debug.Log("広告削除の購入が失敗しました");

		// Nothing is stored on failure; the IAP popup is told only under the same three conditions
		// as on success.
		if (GI_PopupMan.gameObject.activeSelf
			&& GI_PopupMan.GL_PopupType == POPUP_TYPE.REMOVE_ADS
			&& GI_IAPCon.gameObject.activeSelf) {
			GI_IAPCon.PurchaseFailed();
		}
    }

	//--------------------------------
	public void SetGameOverAdsCount(int count)
    {
		GL_AdsCount = count;
		PlayerPrefsElite.SetInt(PREF_GAMEOVER_ADS_COUNT, GL_AdsCount, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetLoginBonusDate()
    {
		// Stores today's local date as yyyyMMdd; this write uses the two-argument form with no key
		// constant.
		GL_LoginBonusDate = System.DateTime.Now.ToString("yyyyMMdd");
		PlayerPrefsElite.SetString(PREF_LOGINBONUS_DATE, GL_LoginBonusDate);
    }

	//--------------------------------
	public bool CheckLoginBonusDate()
    {
		// 現在日付の取得
		string now = System.DateTime.Now.ToString("yyyyMMdd");
		// Compares strings, not dates. An empty stored value or any other day, earlier or later,
		// makes the bonus due; only the same local calendar day returns false.
		if ( !now.Equals(GL_LoginBonusDate) ) {
			// 「現在日付」と「前回ログインボーナス日付」が一致しなければログインボーナスを発行する
			return true;
		}
		return false;
    }

	//--------------------------------
	public void SavePlayerPrefs()
    {
		PlayerPrefs.Save();
    }

	//--------------------------------
	public void SetHighScore(int highScore)
    {
		// Stores the given value unconditionally; no comparison with the old best is made here.
		GL_HighScore = highScore;
		PlayerPrefsElite.SetInt(PREF_HIGH_SCORE, GL_HighScore, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetTotalPoints(int points)
    {
		// Replaces the total rather than adding to it.
		GL_TotalPoints = points;
		PlayerPrefsElite.SetInt(PREF_TOTAL_POINTS, GL_TotalPoints, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetPrefsRank(int rank)
    {
		GL_Ranking = rank;
		PlayerPrefsElite.SetInt(PREF_RANKING, GL_Ranking, DEF_ELITE_KEY_ACHIVE);
    }

	//--------------------------------
	public void SetPrefsLocalizeIndex(int index)
    {
		GL_LocalizeIndex = index;
		PlayerPrefsElite.SetInt(PREF_LOCALIZE_INDEX, GL_LocalizeIndex, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetPrefsPopupStealth(POPUP_DISP mode)
    {
		GL_PopupDispStealth = mode;
		// The enum is stored as its int value and cast back in Init.
		PlayerPrefsElite.SetInt(PREF_POPUP_STEALTH, (int)GL_PopupDispStealth, DEF_ELITE_KEY_NORMAL);
    }

	//--------------------------------
	public void SetPrefsPopupHexa(POPUP_DISP mode)
    {
		GL_PopupDispHexa = mode;
		PlayerPrefsElite.SetInt(PREF_POPUP_HEXA, (int)GL_PopupDispHexa, DEF_ELITE_KEY_NORMAL);
    }
}
