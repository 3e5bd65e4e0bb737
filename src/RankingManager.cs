/*
 * Connects to Google Play Games leaderboards, reports scores and caches the local player's rank.
 * Auth activates the platform and authenticates the player; on success it calls UpdateRank.
 * UpdateRank loads scores asynchronously, and the callback saves the player's rank and high score
 * in PlayerPrefsManager and passes them to GameManager.UpdateRanking. When the leaderboard ID is
 * empty, the methods skip the service, and UpdateRank fills RankLists with sample entries instead.
 * GetRank answers from RankLists and the saved rank.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;


//-------------------------------------
// ランキング機能クラス
//-------------------------------------
public class RankingManager : MonoBehaviour
{
	//-----------------------------------
	// Googleサービス－ランキングＩＤ
	//-----------------------------------
	private const string leaderboardID = "YOUR_LEADERBOARD_ID";

	/// <summary>
	/// One leaderboard row; GetLeaderboard adds rows only for the local user.
	/// </summary>
	public struct RankList
	{
		public string userID;
		public int rank;
		public int score;
	}

	private const int DEF_RANK_MAX = 500;	// 最大の順位表示数
	/// <summary>
	/// Number of sample rows that UpdateRank builds when the leaderboard ID is empty.
	/// </summary>
	private const int DEF_RANK_COUNT = 100;	// 取得するランキング数(配布用ビルドは１００以上だす事！)

	/// <summary>
	/// Both references are read inside asynchronous callbacks, so they must be assigned before Auth
	/// or UpdateRank runs.
	/// </summary>
	public GameManager GI_GameMan;
	public PlayerPrefsManager GI_Prefs;

	DateTime receivedTime = DateTime.MinValue;	// リーダーボード取得時間

	// For the sample - was the last leaderboard report successful?
	private bool reportedScore = true;

	/// <summary>
	/// Filled either with sample data or by the load callback; GetRank treats an empty list as
	/// having no rank.
	/// </summary>
	List<RankList>  RankLists = new List<RankList>();


	public RankingManager()
	{
	}



	//-------------------------------------------
	// Googleランキング認証システム起動
	//-------------------------------------------
	public void Auth()
	{
		Debug.Log("TRYBIT2 : Authメソッド実行中");

		// With an empty ID, nothing is activated or authenticated.
		if (string.Empty.Equals(leaderboardID))
		{
			return;
		}

		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();

		Debug.Log("TRYBIT2 : PlayGamesPlatform.Activate() 実行終了");

		// Authenticate and register a ProcessAuthentication callback
		// This call needs to be made before we can proceed to other calls in the Google Play Services API
		Social.localUser.Authenticate((bool success, string error) => {
			Debug.Log(error);
			Debug.Log("TRYBIT2 : success? > " + success);

			if (success)
			{
				Debug.Log("TRYBIT2 : リーダーボード認証ＯＫ(正常終了)");
				// Rank loading starts only after a successful sign-in.
				UpdateRank();		// ランク更新
			}
			else
			{
				Debug.Log("TRYBIT2 : リーダーボード認証ＮＧ");
			}
		});

		Debug.Log("TRYBIT2 : Authメソッド実行終了");
	}

	// This function gets called when Authenticate completes
	// Note that if the operation is successful, Social.localUser will contain data from the server.
	void ProcessAuthentication(bool success)
	{
		if (string.Empty.Equals(leaderboardID))
		{
			return;
		}

		if (success)
		{
			Debug.Log("TRYBIT2 : Authenticated, checking achievements");
		}
		else
		{
			Debug.Log("TRYBIT2 : Failed to authenticate");
		}
	}

	//-------------------------------------------
	// Googleランキング画面起動
	//-------------------------------------------
	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}



	//-------------------------------------------
	// スコアの報告
	//-------------------------------------------
	public bool ReportScore(long score)
	{
		// With an empty ID, no report is sent and the method returns true.
		if (string.Empty.Equals(leaderboardID))
		{
			return true;
		}

		reportedScore = false;
		Debug.Log("TRYBIT2 : スコア " + score + " を次の Leaderboard に報告します。" + leaderboardID);

		Social.ReportScore(score, leaderboardID, (bool success) => {
			Debug.Log(success ? "TRYBIT2 : スコア報告は成功しました" : "スコア報告は失敗しました");
			// handle success or failure
			reportedScore = success;
		});

		return reportedScore;		// Googlessランキング成功？
	}



	//----------------------------------------- 
	// ランキング情報更新
	//----------------------------------------- 
	public string UpdateRank()
	{
		// The returned string is - unless the player is signed out with a saved rank. The live
		// rank arrives later through the load callback, not through this return value.
		string rank = "-";

		if (string.Empty.Equals(leaderboardID))
		{
			RankLists.Clear();

			// サンプル情報作成
			for (int i = 0; i < DEF_RANK_COUNT; i++)
			{
				RankList info = new RankList();
				// Sample rows get ranks 1 to 100 and scores falling by 30 from 4000. Row 0 is rank
				// 1 with 4000, and row 99 is rank 100 with 1030.
				info.userID = "dammy" + i.ToString();
				info.rank = i + 1;
				info.score = 4000 - (i * 30);
				RankLists.Add(info);
			}
			return rank;
		}

		Debug.Log("TRYBIT2 : UpdateRank > Prefs.Rank: " + GI_Prefs.GL_Ranking);
		Debug.Log("TRYBIT2 : High Score: " + GI_Prefs.GL_HighScore);

		if (Social.localUser.authenticated == false)
		{
			Debug.Log("TRYBIT2 : リーダーボードにログインできておりません");
			// When signed out, this falls back to the last rank saved in prefs, or to - if no rank
			// above zero was saved.
			if (GI_Prefs.GL_Ranking <= 0)
			{
				Debug.Log("TRYBIT2 : UpdateScore > 順位未登録　rank - ");
				return rank;
			}
			else
			{
				Debug.Log("TRYBIT2 : UpdateScore > 過去に保存した順位を表示");
				return GI_Prefs.GL_Ranking.ToString();
			}
		}

		Debug.Log("LoadScore : スコアリストの受信開始 : Time=[" + receivedTime + "]");
		// get leaderboards, no time span
		GetLeaderboard(1, true);

		return rank;		// 該当無し
	}



	//----------------------------------------- 
	// ランキング取得
	//----------------------------------------- 
	private void GetLeaderboard(int start_rank, bool clear_flg)
	{
		string rank = "-";

		Social.LoadScores(leaderboardID, (IScore[] scores) =>
		{
			// An empty result leaves RankLists unchanged. Otherwise the list is cleared and
			// refilled with only the local user's entries.
			if (scores.Length > 0)
			{
				RankLists.Clear();

				foreach (IScore score in scores)
				{
					if (score.userID == Social.localUser.id)
					{
						RankList info = new RankList();
						info.userID = score.userID;
						info.rank = score.rank;
						info.score = (int)score.value;

						RankLists.Add(info);

						rank = score.rank.ToString();
						// The fetched rank is saved. The high score is raised only when the server
						// score is larger, so this callback never lowers a local best.
						GI_Prefs.SetPrefsRank(score.rank);
						Debug.Log("TRYBIT2 : ランク発見 : Ranking[" + rank + "] UserID=[" + score.userID + "] Value=[" + score.value + "]" );
						if (GI_Prefs.GL_HighScore < (int)score.value)
						{
							GI_Prefs.SetHighScore((int)score.value);
						}
						GI_GameMan.UpdateRanking(rank, (int)score.value);
					}
				}
			}
		});
	}


	//----------------------------------------- 
	// 現在のスコアを当てはめて順位を返す 
	//----------------------------------------- 
	public string GetRank(int currentScore)
	{
		// Zero or negative scores and an empty RankLists both give -. Once rows exist, the result
		// is the saved prefs rank, or - when none is saved, whatever currentScore is.
		if (currentScore <= 0)
		{
			Debug.Log("TRYBIT2 : GetRank > スコアがゼロです  Rank: -");
			return "-";
		}

		if (RankLists.Count == 0)
		{
			Debug.Log("TRYBIT2 : GetRank > 過去のランキング情報がありません　Rank: -");
			return "-";
		}

		if (RankLists.Count > 0)
		{
			if (GI_Prefs.GL_Ranking > 0)
			{
				return GI_Prefs.GL_Ranking.ToString();
			}
			else
			{
				return "-";
			}
		}

		Debug.Log("TRYBIT2 : GetRank > ランキングを検索 : CurrentScore=[" + currentScore + "]");
		foreach (RankList ranklist in RankLists)
		{
			if (ranklist.score <= currentScore)
			{
				Debug.Log("TRYBIT2 : GetRank : ランク確定 RANK=[" + ranklist.rank + "] CurrentScore=[" + currentScore + "]");
				return ranklist.rank.ToString();
			}
		}

		string rank = "-";
		if (RankLists.Count < DEF_RANK_MAX)
		{
			rank = (RankLists.Count + 1).ToString();
		}

		Debug.Log("TRYBIT2 : GetRank : 最下位rank=[" + (RankLists.Count + 1) + "] : 結果=[" + rank + "]");
		return rank;
	}
}
