/*
 * Holds game-wide settings as static fields, keeps them in sync with Unity Remote Settings, and
 * sends analytics events to Adjust. InitRemoteSetting runs its body only once. It stores the prefs
 * manager, fills the public GL_ fields with CommonConsts defaults and the caller's gravity and
 * stage values, keeps copies of those caller values as fallbacks, and subscribes
 * HandleRemoteUpdate to RemoteSettings.Updated. Each update then overwrites the GL_ fields with
 * remote values, or with those defaults, so other code should read the GL_ fields each time rather
 * than cache them. Each Send method maps a type, level, score, time or stage onto an event token
 * and tracks one Adjust event per call.
 */
using UnityEngine;
using com.adjust.sdk;


//=================================================
// マルチプラットフォーム共通の定数設定
//=================================================
public static class CommonData
{
	public static bool GL_IsFirstContact = false;
	public static bool GL_TitleLogo      = false;

	/// <summary>
	/// Ads and review thresholds. They are zero until InitRemoteSetting fills them from the
	/// CommonConsts defaults, and every remote update replaces them.
	/// </summary>
	public static int	GL_SettingAdsScore;
	public static float	GL_SettingAdsTime;
	public static int	GL_SettingReviewCount;

	/// <summary>
	/// Gravity and stage values start at zero. After InitRemoteSetting they hold the caller's
	/// values, and after a remote update they hold the remote values, or those same caller values
	/// when a key is absent.
	/// </summary>
	public static float	GL_GravityStart       = 0;
	public static float	GL_GravityMinus       = 0;
	public static float	GL_GravityMinimum     = 0;
	public static int	GL_StageHexa          = 0;
	public static int	GL_StageStealth       = 0;

	/// <summary>
	/// Set through SetPointUpStatus and read through GetPointUpStatus; no other method in this
	/// class changes it.
	/// </summary>
	public static bool	GL_IsPointUp          = false;

	public static int	GL_ReviewScore;
	public static float	GL_ReviewVersion;

	/// <summary>
	/// Captured by InitRemoteSetting and dereferenced in HandleRemoteUpdate, so the handler relies
	/// on init having stored a prefs manager first.
	/// </summary>
	private static PlayerPrefsManager	PV_Prefs        = null;
	/// <summary>
	/// Guards InitRemoteSetting so that repeat calls neither reset the fields nor subscribe the
	/// handler a second time.
	/// </summary>
	private static bool					PV_IsRemoteInit = false;
	/// <summary>
	/// Caller-supplied values saved at init. They serve as the per-key defaults in
	/// HandleRemoteUpdate, because these settings have no CommonConsts default.
	/// </summary>
	private static float PV_GravStart   = 0;
	private static float PV_GravMinus    = 0;
	private static float PV_GravMin      = 0;
	private static int	 PV_StageHexa     = 0;
	private static int   PV_StageStealth  = 0;


	//---------------------------------------------
	// リモートコンフィグ初期設定
	//---------------------------------------------
	public static void InitRemoteSetting(
		PlayerPrefsManager prefs,
		float grav_stt,
		float grav_minus,
		float grav_min,
		int stage_hexa,
		int stage_stealth)
	{
		// Later calls return at once, keeping the first prefs manager and the first gravity and
		// stage values even if different ones are passed.
		if (CommonData.PV_IsRemoteInit)
		{
			return;
		}
		CommonData.PV_IsRemoteInit = true;
		CommonData.PV_Prefs = prefs;

		// Defaults are written before any remote data arrives, so readers get usable values even
		// if RemoteSettings never raises Updated.
		CommonData.GL_SettingAdsScore    = CommonConsts.DEF_ADS_SCORE;
		CommonData.GL_SettingAdsTime     = CommonConsts.DEF_ADS_TIME;
		CommonData.GL_SettingReviewCount = CommonConsts.DEF_REVIEW_COUNT;

		CommonData.GL_GravityStart       = grav_stt;
		CommonData.GL_GravityMinus       = grav_minus;
		CommonData.GL_GravityMinimum     = grav_min;
		CommonData.GL_StageHexa          = stage_hexa;
		CommonData.GL_StageStealth       = stage_stealth;

		CommonData.GL_ReviewScore        = CommonConsts.DEF_REVIEW_SCORE;
		CommonData.GL_ReviewVersion		 = CommonConsts.DEF_REVIEW_VERSION;


		// These copies stay fixed after init, unlike the GL_ fields. Every remote update therefore
		// falls back to the original caller values, not to the last remote value.
		CommonData.PV_GravStart          = grav_stt;
		CommonData.PV_GravMinus          = grav_minus;
		CommonData.PV_GravMin            = grav_min;
		CommonData.PV_StageHexa          = stage_hexa;
		CommonData.PV_StageStealth       = stage_stealth;

		// Subscribed only after every field holds its default, so any handler run finds the prefs
		// manager and the fallback values already in place.
		RemoteSettings.Updated += HandleRemoteUpdate;
	}

	//-----------------------------
	// リモートコンフィグ更新イベント
	//-----------------------------
	private static void HandleRemoteUpdate()
	{
		// GetInt and GetFloat return their second argument when the key is missing. An update that
		// lacks a key therefore resets that field to its default, not to its previous remote
		// value.
		CommonData.GL_SettingAdsScore    = RemoteSettings.GetInt("UNITYADS_SCORE",   CommonConsts.DEF_ADS_SCORE);
		CommonData.GL_SettingAdsTime     = RemoteSettings.GetFloat("UNITYADS_TIME",  CommonConsts.DEF_ADS_TIME);
		CommonData.GL_SettingReviewCount = RemoteSettings.GetInt("REVIEW_COUNT",     CommonConsts.DEF_REVIEW_COUNT);

		// Gravity and stage fall back to the PV_ copies saved at init. For example, if
		// GRAVITY_START is absent, GL_GravityStart returns to the grav_stt first passed in.
		CommonData.GL_GravityStart       = RemoteSettings.GetFloat("GRAVITY_START",  CommonData.PV_GravStart);
		CommonData.GL_GravityMinus       = RemoteSettings.GetFloat("GRAVITY_MINUS",  CommonData.PV_GravMinus);
		CommonData.GL_GravityMinimum     = RemoteSettings.GetFloat("GRAVITY_MINIMUM",CommonData.PV_GravMin);
		CommonData.GL_StageHexa          = RemoteSettings.GetInt("STAGE_HEXA",       CommonData.PV_StageHexa);
		CommonData.GL_StageStealth       = RemoteSettings.GetInt("STAGE_STEALTH",    CommonData.PV_StageStealth);

		CommonData.GL_ReviewScore        = RemoteSettings.GetInt("REVIEW_SCORE",     CommonConsts.DEF_REVIEW_SCORE);
		CommonData.GL_ReviewVersion      = RemoteSettings.GetFloat("REVIEW_VERSION", CommonConsts.DEF_REVIEW_VERSION);

		// Writes every fetched value on one log line so the applied remote configuration can be
		// checked.
		Debug.Log("GET REMOTE VAUE : ADS TIME=[" +
			                           CommonData.GL_SettingAdsTime +
			                     "] REVIEW=[" +
			                           CommonData.GL_SettingReviewCount +
			                     "] GRAV_STT=[" +
			                           CommonData.GL_GravityStart +
			                     "] GRAV_MINUS=[" +
			                           CommonData.GL_GravityMinus +
			                     "] GRAV_MIN=[" +
			                           CommonData.GL_GravityMinimum +
			                     "] HEXA=[" +
			                           CommonData.GL_StageHexa +
			                     "] STEALTH=[" +
			                           CommonData.GL_StageStealth +
			                     "] REVIEW=[" +
			                           CommonData.GL_ReviewVersion +
			                     "]ADS_SCORE=[" +
			                           CommonData.GL_SettingAdsScore +
			                     "] REVIEW_SCORE=[" +
			                           CommonData.GL_ReviewScore +
			                     "]");

		// When the prefs manager's GL_IsReview flag is set, each remote update clears its stored
		// review check day and time.
		if (CommonData.PV_Prefs.GL_IsReview)
		{
			CommonData.PV_Prefs.ClearCheckReviewDayTime();
		}
	}

	public static void SetPointUpStatus(bool status)
	{
		CommonData.GL_IsPointUp = status;
	}

	public static bool GetPointUpStatus()
	{
		return CommonData.GL_IsPointUp;
	}


	//---------------------------------------------
	// Adjust - 解析機能送信
    //---------------------------------------------
    public static void SendTrackEvent(TRACK_TYPE type)
    {
        // A type with no case keeps string.Empty, which is still passed to AdjustEvent and
        // tracked.
        string eventToken = string.Empty;

		switch(type)
		{
		case TRACK_TYPE.SESSION_START :
            eventToken = "ADJUST_TOKEN_SESSION_START";
			break;

		case TRACK_TYPE.TUTOR_PLAY_COUNT :
            eventToken = "ADJUST_TOKEN_TUTOR_START";
			break;

		case TRACK_TYPE.GAME_PLAY_COUNT :
            eventToken = "ADJUST_TOKEN_GAME_START";
			break;

		case TRACK_TYPE.CONTINUE_COUNT :
            eventToken = "ADJUST_TOKEN_CONTINUE";
			break;

		case TRACK_TYPE.OPEN_PURCHASE :
            eventToken = "ADJUST_TOKEN_OPEN_PURCHASE";
			break;

		case TRACK_TYPE.PURCHASE_REMOVEADS :
            eventToken = "ADJUST_TOKEN_PURCHASE_REMOVEADS";
			break;

		case TRACK_TYPE.VIEW_ADS_CONTINUE :
            eventToken = "ADJUST_TOKEN_ADS_CONTINUE";
			break;

		case TRACK_TYPE.VIEW_ADS_GAMEOVER :
            eventToken = "ADJUST_TOKEN_ADS_GAMEOVER";
			break;

		case TRACK_TYPE.VIEW_ADS_POINT :
            eventToken = "ADJUST_TOKEN_ADS_POINT";
			break;
		}

        // One event is tracked per call; nothing here batches or deduplicates events.
        AdjustEvent adjustEvent = new AdjustEvent(eventToken);
        Adjust.trackEvent(adjustEvent);
	}



	//---------------------------------------------
	// Adjust - 解析機能送信   ロックオンレベル取得
    //---------------------------------------------
    public static void SendPowupLockonTrackEvent(int level)
    {
        string eventToken = string.Empty;

		// Levels are bucketed as 0 to 3, 4 and 5, and 6 and 7. The default covers 8 and above and
		// also any negative level. For example, level 5 sends the LV4_5 token, and level -1 sends
		// LV8.
		switch (level)
		{
			case 0:
			case 1:
			case 2:
			case 3:
            	eventToken = "ADJUST_TOKEN_LOCKON_LV0_3";
				break;

			case 4:
			case 5:
            	eventToken = "ADJUST_TOKEN_LOCKON_LV4_5";
				break;

			case 6:
			case 7:
            	eventToken = "ADJUST_TOKEN_LOCKON_LV6_7";
				break;

			default:
            	eventToken = "ADJUST_TOKEN_LOCKON_LV8";
				break;
		}

        AdjustEvent adjustEvent = new AdjustEvent(eventToken);
        Adjust.trackEvent(adjustEvent);
	}



	//---------------------------------------------
	// Adjust - 解析機能送信   スピードレベル取得
    //---------------------------------------------
    public static void SendPowupSpeedTrackEvent(int level)
    {
        string eventToken = string.Empty;

		// Buckets are 0 to 4, 5 to 7, 8 to 10 and 11 to 13. The default catches 14 and up as well
		// as negatives, so level 9 sends LV8_10 and level 20 sends LV14.
		switch (level)
		{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
            	eventToken = "ADJUST_TOKEN_SPEED_LV0_4";
				break;

			case 5:
			case 6:
			case 7:
            	eventToken = "ADJUST_TOKEN_SPEED_LV5_7";
				break;

			case 8:
			case 9:
			case 10:
            	eventToken = "ADJUST_TOKEN_SPEED_LV8_10";
				break;

			case 11:
			case 12:
			case 13:
            	eventToken = "ADJUST_TOKEN_SPEED_LV11_13";
				break;

			default:
            	eventToken = "ADJUST_TOKEN_SPEED_LV14";
				break;
		}

        AdjustEvent adjustEvent = new AdjustEvent(eventToken);
        Adjust.trackEvent(adjustEvent);
	}



	//---------------------------------------------
	// Adjust - 解析機能送信   スコア取得
    //---------------------------------------------
    public static void SendScoreTrackEvent(int score)
    {
        string eventToken = string.Empty;

		// Thresholds are inclusive upper bounds checked in ascending order, and the first match
		// wins. So 100 lands in SCORE_100, 101 in SCORE_200 and 450 in SCORE_600. The step widens
		// from 100 to 200 above 400, and to 500 above 1000. Zero and negative scores fall into the
		// first bucket, and anything above 3000 goes to SCORE_OVER.
		if (score <= 100)
		{
            eventToken = "ADJUST_TOKEN_SCORE_100";
		}
		else if (score <= 200)
		{
            eventToken = "ADJUST_TOKEN_SCORE_200";
		}
		else if (score <= 300)
		{
            eventToken = "ADJUST_TOKEN_SCORE_300";
		}
		else if (score <= 400)
		{
            eventToken = "ADJUST_TOKEN_SCORE_400";
		}
		else if (score <= 600)
		{
            eventToken = "ADJUST_TOKEN_SCORE_600";
		}
		else if (score <= 800)
		{
            eventToken = "ADJUST_TOKEN_SCORE_800";
		}
		else if (score <= 1000)
		{
            eventToken = "ADJUST_TOKEN_SCORE_1000";
		}
		else if (score <= 1500)
		{
            eventToken = "ADJUST_TOKEN_SCORE_1500";
		}
		else if (score <= 2000)
		{
            eventToken = "ADJUST_TOKEN_SCORE_2000";
		}
		else if (score <= 2500)
		{
            eventToken = "ADJUST_TOKEN_SCORE_2500";
		}
		else if (score <= 3000)
		{
            eventToken = "ADJUST_TOKEN_SCORE_3000";
		}
		else
		{
            eventToken = "ADJUST_TOKEN_SCORE_OVER";
		}

        AdjustEvent adjustEvent = new AdjustEvent(eventToken);
        Adjust.trackEvent(adjustEvent);
	}



	//---------------------------------------------
	// Adjust - 解析機能送信   プレイ時間取得
    //---------------------------------------------
    public static void SendPlayTimeTrackEvent(float playtime)
    {
        string eventToken = string.Empty;

		// Uses the same ascending inclusive scheme: 20-unit steps up to 180, then 300 and 480. For
		// example, 20.0 sends PLAYTIME_20, 20.5 sends PLAYTIME_40 and 200 sends PLAYTIME_300.
		// Negative times land in the first bucket, and anything above 480 goes to PLAYTIME_OVER.
		if (playtime <= 20)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_20";
		}
		else if (playtime <= 40)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_40";
		}
		else if (playtime <= 60)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_60";
		}
		else if (playtime <= 80)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_80";
		}
		else if (playtime <= 100)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_100";
		}
		else if (playtime <= 120)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_120";
		}
		else if (playtime <= 140)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_140";
		}
		else if (playtime <= 160)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_160";
		}
		else if (playtime <= 180)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_180";
		}
		else if (playtime <= 300)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_300";
		}
		else if (playtime <= 480)
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_480";
		}
		else
		{
            eventToken = "ADJUST_TOKEN_PLAYTIME_OVER";
		}

        AdjustEvent adjustEvent = new AdjustEvent(eventToken);
        Adjust.trackEvent(adjustEvent);
	}



	//---------------------------------------------
	// Adjust - 解析機能送信   ゲームオーバー地点
    //---------------------------------------------
    public static void SendDeadStageTrackEvent(int stage)
    {
        string eventToken = string.Empty;

		// Stages 1 to 8 map one-to-one. The default sends the STAGE9 token for 9 and above, and
		// also for 0 or a negative stage.
		switch (stage)
		{
			case 1:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE1";
				break;

			case 2:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE2";
				break;

			case 3:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE3";
				break;

			case 4:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE4";
				break;

			case 5:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE5";
				break;

			case 6:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE6";
				break;

			case 7:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE7";
				break;

			case 8:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE8";
				break;

			default:
            	eventToken = "ADJUST_TOKEN_GAMEOVER_STAGE9";
				break;
		}

        AdjustEvent adjustEvent = new AdjustEvent(eventToken);
        Adjust.trackEvent(adjustEvent);
	}
}
