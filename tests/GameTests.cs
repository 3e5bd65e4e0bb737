/*
 * Drives the whole game through TestScene: each test writes a prefs file and a remote settings
 * file, starts a GameManager on them, then issues taps, waits and key presses and checks the
 * screen text, GameManager fields, saved prefs and Engine.Events. Play sets the bit panel to the
 * lowest visible ball's number like a player, AdvanceTo forces the kill count past each stage
 * threshold, and WaitForGameOver holds a non-matching sum until a ball reaches the robot. Later
 * tests set ball numbers and positions directly and call DestroyBitBall or UpdateTotalStar to
 * check the scoring, stage threshold and star rules.
 */
using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The main game, warnings, game over, continue, double points, pause,
// ranking and test mode; then the scoring and stage rules they rest on.
public class GameTests
{
    //------------------------------------------------
    // Helpers
    //------------------------------------------------

    // A prefs file past the tutorial (first launch done, game chapter, today's bonus taken)
    static string PastTutorial(params string[] extra)
    {
        // A fresh file name per call keeps each test's prefs apart from every other test's.
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        // Each line is a type letter, the key and the value, tab-separated; LOGIN_BONUS_DATE is
        // today's date so the login bonus counts as already taken.
        string[] lines = { "i\tFIRST_EXEC\t1", "i\tCURRENT_CHAPTER\t6", "i\tTUTOR_FLAG\t1", "i\tPOW_LOCKON_COUNT\t1",
            "i\tLOCALIZE\t1", "f\tAUDIO_BGM_VOLUME\t0.8", "f\tAUDIO_SE_VOLUME\t1", "s\tLOGIN_BONUS_DATE\t" + DateTime.Now.ToString("yyyyMMdd") };
        // Extra lines come after the defaults, so a key given again, as POW_LOCKON_COUNT is in the
        // lock-on tests, appears twice and those tests expect the later value to hold.
        File.WriteAllLines(path, lines.Concat(extra));
        return path;
    }

    // Starts on those prefs (or a given file) with the remote settings "KEY=V KEY=V"
    static GameManager Launch(string remote = "", string prefs = null, bool testMode = false, TestParameter param = null)
    {
        string file = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N") + ".txt");
        // Remote settings are written one KEY=V per line by turning each space into a newline; the
        // empty default gives an empty file.
        File.WriteAllText(file, remote.Replace(' ', '\n'));
        // The variable names the file only while the game starts; finally clears it even if the
        // start throws, so no later launch reads a stale file.
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", file);
        try
        {
            GameManager gm = TestScene.Start(prefs ?? PastTutorial(), testMode, param);
            // Gives the started scene 0.1 s of play before the caller's first command.
            TestScene.Type("wait 0.1");
            return gm;
        }
        finally
        {
            Environment.SetEnvironmentVariable("REMOTE_SETTINGS", null);
        }
    }

    // Plays as a player would: sets the bit panel to the lowest visible ball's number, 4 times a
    // second, until the condition holds; never more locks than the lock-on level allows
    static void Play(GameManager gm, float seconds, Func<bool> until)
    {
        // Game time moves 0.25 s per round, so 90 seconds allow at most 360 rounds; the condition
        // is checked before each round and again after the loop.
        for (float t = 0; t < seconds && !until(); t += 0.25f)
        {
            // The target is the active, visible ball lowest on screen; hidden balls are skipped.
            BitBallController target = gm.GL_Balls.Where(b => b.gameObject.activeSelf && b.GL_Visible)
                .OrderBy(b => b.transform.position.y).FirstOrDefault();
            if (target != null)
            {
                SetSum(gm, target.GL_BallNumber);
            }
            // Checked every round: no more balls may be locked at once than GL_LockOnMax.
            Assert.True(gm.GL_Balls.Count(b => b.gameObject.activeSelf && b.GL_LockOn) <= gm.GL_LockOnMax);
            TestScene.Type("wait 0.25");
        }
        // On failure the message carries the screen dump and the engine's errors.
        Assert.True(until(), TestScene.Show() + string.Join("\n", Engine.Errors));
    }

    static void SetSum(GameManager gm, int number)
    {
        BitPanelController panel = gm.GL_BitPanel;
        for (int i = 0; i < panel.GL_BitCount; i++)
        {
            // A button is tapped only where the panel's sum and the target differ in that bit.
            // Example: sum 5 (101) and target 3 (011) tap buttons 1 and 2; bits above GL_BitCount
            // are ignored, so 15 on a 2-bit panel asks for 3.
            if (((panel.GL_Sum >> i) & 1) != ((number >> i) & 1))
            {
                TestScene.Type("tap GI_BitPanel/GI_BitButton_" + i);
            }
        }
    }

    // Kills counted past the stage's threshold (as if shot); bosses still have to be shot down
    static void AdvanceTo(GameManager gm, int main, int stage)
    {
        // The 200 s budget covers boss stages, which still need their bosses shot down.
        Play(gm, 200, () =>
        {
            // Writing 1000 every round pushes any stage's kill threshold past at once, stage after
            // stage.
            gm.GL_BallDestroyCount = 1000;
            // Both the sub-stage number and the "STAGE main-" prefix must match, since sub-stage
            // numbers repeat in every main stage.
            return gm.GL_StageNumber == stage && gm.GetStageString().StartsWith("STAGE " + main + "-");
        });
    }

    // No input: the sum 15 matches no stage-1 ball, so a ball reaches the robot
    static void WaitForGameOver(GameManager gm)
    {
        // At most 120 half-second waits, 60 s of game time, stopping as soon as the robot is
        // inactive.
        for (int i = 0; i < 120 && gm.GI_BitRobo.activeSelf; i++)
        {
            SetSum(gm, 15);
            TestScene.Type("wait 0.5");
        }
        Assert.False(gm.GI_BitRobo.activeSelf);
    }

    static bool Active(string name)
    {
        // Only objects active in the hierarchy count, so a button under an inactive parent counts
        // as absent.
        return Engine.Objects.Any(o => o.activeInHierarchy && o.name == name);
    }

    //------------------------------------------------
    // The main game
    //------------------------------------------------
    [Fact]
    public void MainGameShootsMatchingBallsScoresAndAdvancesTheStage()
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton");
        Assert.Contains("text GI_StageDialog: STAGE 1-1", TestScene.Show());
        Assert.Equal(BIT_TYPE.BIT_1, gm.GL_ChapterParam.BitType);
        int stars = gm.GI_TotalStar;
        string balloon = null;
        Play(gm, 90, () =>
        {
            // The balloon line is caught during play, since the screen is otherwise looked at only
            // after the stage has ended.
            balloon = balloon ?? TestScene.Show().Split('\n').FirstOrDefault(l => l.StartsWith("text GI_PointText:"));
            return gm.GL_StageNumber == 2;
        });
        TestScene.Type("wait 2");
        string screen = TestScene.Show();
        Assert.Contains("text GI_StageDialog: STAGE 1-2", screen);
        Assert.True(gm.GL_TotalScore > 0);
        Assert.Contains("text GI_ScoreText: " + gm.GL_TotalScore, screen);
        Assert.NotNull(balloon);
        Assert.True(gm.GI_TotalStar > stars);
        Assert.Contains("text GI_StarText: " + gm.GI_TotalStar, screen);
        // Every active ball must have its shadow on.
        Assert.All(gm.GL_Balls.Where(b => b.gameObject.activeSelf), b => Assert.True(b.GI_Shadow.activeSelf));
        // Stage02's parameters (2-bit balls), the create limit raised by the main stage
        Assert.Equal(BIT_TYPE.BIT_2, gm.GL_ChapterParam.BitType);
        // At main stage 1 the chapter's create limit is Stage02's plus one: a CreateLimit of 10
        // would give 11.
        Assert.Equal(gm.GI_StageManager.GetComponent<StageManager>().Stage02.CreateLimit + 1, gm.GL_ChapterParam.CreateLimit);
        TestScene.NoErrors();
    }

    // The stage plan: miniboss on its path, boss stage after sub-stage 8, bonus stage at 2-1
    [Fact]
    public void MinibossBossAndBonusStagesComeWhereTheSettingsPutThem()
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton");
        // The miniboss stage of main stage 1 holds exactly one boss-mode ball and widens the panel
        // to 5 bits.
        AdvanceTo(gm, 1, (int)PATH_INDEX.STAGE_05);
        TestScene.Type("wait 0.1");
        Assert.Single(gm.GL_Balls, b => b.gameObject.activeSelf && b.GL_BossMode);
        Assert.Equal(5, gm.GL_BitPanel.GL_BitCount);
        // Sub-stage 9 follows sub-stage 8 and is the boss stage.
        AdvanceTo(gm, 1, 9);
        Assert.Contains("text GI_BossStageWarning: BOSS STAGE!", TestScene.Show());
        // 1.2 s lets the boss appear with its number shown in its text.
        TestScene.Type("wait 1.2");
        BitBallController boss = gm.GL_Balls.First(b => b.gameObject.activeSelf && b.GL_BossMode);
        Assert.Contains("text GI_BossText(Clone): " + boss.GL_BallNumber, TestScene.Show());
        Assert.True(gm.GL_BitPanel.GL_BitCount > 4);
        AdvanceTo(gm, 2, 1);
        Assert.Contains("text GI_BonusWarning: BONUS STAGE!", TestScene.Show());
        // Stage 2-1 is the bonus stage, with a create limit of 50.
        Assert.Equal(50, gm.GL_ChapterParam.CreateLimit);
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Hexa and stealth warnings
    //------------------------------------------------
    [Theory]
    [InlineData("STAGE_HEXA=1 STAGE_STEALTH=9", "WARN_HEXA", "POPUP_HEXA", "HEXA MODE!")]
    [InlineData("STAGE_HEXA=9 STAGE_STEALTH=1", "WARN_STEALTH", "POPUP_STEALTH", "STEALTH MODE!")]
    public void WarningPopupHoldsTheGameOnceThenOnlyTheTextShows(string remote, string popup, string key, string warning)
    {
        // The remote settings put one mode at stage 3 and the other at stage 9, so only one
        // warning comes at STAGE_03.
        GameManager gm = Launch(remote);
        TestScene.Type("tap GI_PlayButton");
        AdvanceTo(gm, 1, (int)PATH_INDEX.STAGE_03);
        TestScene.Type("wait 2");
        Assert.Contains("popup: " + popup, TestScene.Show());
        // A time scale of 0 holds the game: ball positions and the score are compared across a
        // further 1 s wait to prove nothing moved.
        Assert.Equal(0f, Time.timeScale);
        int score = gm.GL_TotalScore;
        Vector3[] at = gm.GL_Balls.Select(b => b.transform.position).ToArray();
        TestScene.Type("wait 1");
        Assert.Equal(at, gm.GL_Balls.Select(b => b.transform.position).ToArray());
        Assert.Equal(score, gm.GL_TotalScore);
        // The prefs file is read only after quit.
        TestScene.Type("tap GI_DontSeeButton", "wait 0.5", "quit");
        Assert.DoesNotContain("popup:", TestScene.Show());
        Assert.Equal(1f, Time.timeScale);
        // DONT_SEE is saved under the popup's own key.
        Assert.Contains("i\t" + key + "\t" + (int)POPUP_DISP.DONT_SEE, File.ReadAllText(TestScene.PrefsPath));

        // Second launch on the saved prefs: the popup is skipped, only the warning text shows and
        // time keeps running.
        gm = Launch(remote, TestScene.PrefsPath);
        TestScene.Type("tap GI_PlayButton");
        AdvanceTo(gm, 1, (int)PATH_INDEX.STAGE_03);
        TestScene.Type("wait 3");
        string screen = TestScene.Show();
        Assert.DoesNotContain("popup:", screen);
        Assert.Contains(": " + warning, screen);
        Assert.Equal(1f, Time.timeScale);
        TestScene.NoErrors();
    }

    // The back key closes a warning popup and play goes on
    [Fact]
    public void BackKeyClosesAWarningPopupAndRestoresGameTime()
    {
        GameManager gm = Launch("STAGE_HEXA=1 STAGE_STEALTH=9");
        TestScene.Type("tap GI_PlayButton");
        AdvanceTo(gm, 1, (int)PATH_INDEX.STAGE_03);
        TestScene.Type("wait 2");
        Assert.Contains("popup: WARN_HEXA", TestScene.Show());
        // The escape key closes the popup and sets the time scale back to 1.
        TestScene.Type("key escape", "wait 0.5");
        Assert.DoesNotContain("popup:", TestScene.Show());
        Assert.Equal(1f, Time.timeScale);
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Game over
    //------------------------------------------------
    [Fact]
    public void BallReachingTheRobotEndsTheGameAndCloseSavesTheBest()
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton");
        // A score of at least 3 is reached first so the game-over popup has points to show.
        Play(gm, 30, () => gm.GL_TotalScore >= 3);
        WaitForGameOver(gm);
        CanvasGroup popup = gm.GI_PopupCanvas.GetComponent<CanvasGroup>();
        Assert.Contains("popup: GAME_OVER", TestScene.Show());
        // The popup's alpha is 0 at game over and 1 after 1.5 s, so it fades in.
        Assert.Equal(0f, popup.alpha);
        TestScene.Type("wait 1.5");
        Assert.Equal(1f, popup.alpha);
        int score = gm.GL_TotalScore;
        string screen = TestScene.Show();
        Assert.Contains("text GI_StageText: STAGE 1-", screen);
        Assert.Contains("text GI_PointText: " + score, screen);
        // With no earlier score in the prefs, this run ranks first.
        Assert.Contains("text GI_RankText: 1", screen);
        TestScene.Type("tap GI_CloseButton", "wait 1", "quit");
        Assert.DoesNotContain("popup:", TestScene.Show());
        Assert.True(Active("GI_PlayButton"));
        // Back on the title, the score text shows the new best, also saved as HIGH_SCORE.
        Assert.Equal(score.ToString(), gm.GI_ScoreText.text);
        Assert.Contains("i\tHIGH_SCORE\t" + score, File.ReadAllText(TestScene.PrefsPath));
        TestScene.NoErrors();
    }

    // After the game: the ad when play time and score pass their thresholds, else the review
    // popup when the review count and score pass theirs; its buttons save or clear
    [Theory]
    [InlineData("UNITYADS_TIME=0 UNITYADS_SCORE=1", true, null, null)]
    [InlineData("UNITYADS_TIME=0 UNITYADS_SCORE=500", false, null, null)]
    [InlineData("REVIEW_COUNT=0 REVIEW_SCORE=1", false, "GI_ReviewButton", "REVIEW_DAYTIME")]
    [InlineData("REVIEW_COUNT=0 REVIEW_SCORE=1", false, "GI_CancelButton", "REVIEW_COUNT\t0")]
    public void AfterGameAdAndReviewFollowTheirThresholds(string remote, bool ad, string button, string saved)
    {
        GameManager gm = Launch(remote);
        TestScene.Type("tap GI_PlayButton");
        Play(gm, 30, () => gm.GL_TotalScore >= 1);
        WaitForGameOver(gm);
        TestScene.Type("wait 1.5");
        // Events are cleared so only what closing the popup raises is counted.
        Engine.Events.Clear();
        TestScene.Type("tap GI_CloseButton", "wait 1");
        // The ad comes when play time and score pass their thresholds: a score threshold of 1 is
        // met by the run, 500 is not.
        Assert.Equal(ad, Engine.Events.Contains("ADJUST_TOKEN_ADS_GAMEOVER"));
        // The review popup shows only in the cases without an ad.
        Assert.Equal(button != null, TestScene.Show().Contains("popup: REVIEW"));
        if (button != null)
        {
            TestScene.Type("tap " + button, "wait 1", "quit");
            Assert.DoesNotContain("popup:", TestScene.Show());
            // The review button saves REVIEW_DAYTIME; cancel writes REVIEW_COUNT as 0.
            Assert.Contains(saved, File.ReadAllText(TestScene.PrefsPath));
        }
        Assert.True(Active("GI_PlayButton"));
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Continue
    //------------------------------------------------
    [Fact]
    public void MovieContinueResumesTheSameStageOncePerRun()
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton");
        WaitForGameOver(gm);
        TestScene.Type("wait 1.5");
        // The stage is recorded before continuing so the resumed stage can be compared.
        string stage = gm.GetStageString();
        TestScene.Type("tap GI_MovieButton", "wait 0.3");
        Assert.Contains("ADJUST_TOKEN_ADS_CONTINUE", Engine.Events);
        Assert.DoesNotContain("popup:", TestScene.Show());
        Assert.True(gm.GI_BitRobo.activeSelf);
        // After continuing, no active ball is left below y 0.
        Assert.DoesNotContain(gm.GL_Balls, b => b.gameObject.activeSelf && b.transform.position.y < 0);
        Assert.Equal(stage, gm.GetStageString());
        TestScene.Type("wait 3");
        // Three seconds later balls are falling again.
        Assert.Contains(gm.GL_Balls, b => b.gameObject.activeSelf);
        WaitForGameOver(gm);
        TestScene.Type("wait 1.5");
        // After a second game over neither continue button is offered: one continue per run.
        Assert.False(Active("GI_MovieButton"));
        Assert.False(Active("GI_ContinueButton"));
        TestScene.NoErrors();
    }

    // A skipped ad grants no continue: the game-over popup stays, with the ad button to try again
    [Fact]
    public void SkippedContinueAdGrantsNoContinue()
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton");
        WaitForGameOver(gm);
        TestScene.Type("wait 1.5");
        // The next ad ends skipped instead of watched.
        UnityEngine.Advertisements.Advertisement.StandInResult = UnityEngine.Advertisements.ShowResult.Skipped;
        TestScene.Type("tap GI_MovieButton", "wait 0.3");
        Assert.Contains("ADJUST_TOKEN_ADS_CONTINUE", Engine.Events);
        Assert.Contains("popup:", TestScene.Show());
        // The tap disabler is not left on, so the popup's buttons still take taps.
        Assert.False(Active("GI_TapForeDisabler"));
        Assert.True(Active("GI_MovieButton"));
        Assert.False(gm.GI_BitRobo.activeSelf);
        // A skipped ad leaves the robot down and the continue count at 0.
        Assert.Equal(0, gm.GL_ContinueCount);
        TestScene.NoErrors();
    }

    [Fact]
    public void WithRemoveAdsOwnedContinueNeedsNoAd()
    {
        GameManager gm = Launch();
        StandIn.Store.Store.StandInMarkOwned("remove_ads");
        // Owning remove_ads in the store and tapping restore sets the purchase flag in the prefs.
        TestScene.Type("tap GI_RemoveAdsButton", "wait 0.5", "tap GI_RestoreButton", "wait 0.5", "tap GI_RemoveAdsPanel/GI_CloseButton", "wait 0.5");
        Assert.True(gm.GL_Prefs.GL_PurchaseRemoveAds);
        TestScene.Type("tap GI_PlayButton");
        WaitForGameOver(gm);
        TestScene.Type("wait 1.5");
        // With the purchase, the movie button is gone and the continue button is offered instead.
        Assert.False(Active("GI_MovieButton"));
        Engine.Events.Clear();
        TestScene.Type("tap GI_ContinueButton", "wait 0.5");
        // Continuing raises only ADJUST_TOKEN_CONTINUE, no ad event.
        Assert.Equal(new[] { "ADJUST_TOKEN_CONTINUE" }, Engine.Events);
        Assert.True(gm.GI_BitRobo.activeSelf);
        Assert.Equal(1, gm.GL_ContinueCount);
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Double points
    //------------------------------------------------
    [Fact]
    public void PlayX2ShowsTheAdAndDoublesThePoints()
    {
        GameManager gm = Launch();
        int stars = gm.GI_TotalStar;
        // The x2 button shows the ad first, then starts stage 1-1 with double points on.
        TestScene.Type("tap GI_PlayX2Button", "wait 0.2");
        Assert.Contains("ADJUST_TOKEN_ADS_POINT", Engine.Events);
        Assert.True(gm.GL_ViewedDoublePointAd);
        Assert.Contains("text GI_StageDialog: STAGE 1-1", TestScene.Show());
        Play(gm, 30, () => gm.GL_TotalScore >= 1);
        // The total score counts 1 while the balloon shows 2.
        Assert.Equal(1, gm.GL_TotalScore);
        Assert.Contains("text GI_PointText: 2", TestScene.Show());
        // A sum of 15 stops further matches so the score stays put while the stars arrive.
        SetSum(gm, 15);
        TestScene.Type("wait 3");
        // the balloon's doubled point reaches UpdateTotalStar, which doubles it again
        Assert.Equal(stars + 4 * gm.GL_TotalScore, gm.GI_TotalStar);
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Pause
    //------------------------------------------------
    [Fact]
    public void PauseStopsGameTimeUntilResumeAndTitleLeavesTheGame()
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton", "wait 1", "tap GI_PauseButton");
        Assert.Contains("popup: PAUSE", TestScene.Show());
        Vector3[] at = gm.GL_Balls.Select(b => b.transform.position).ToArray();
        TestScene.Type("wait 1");
        Assert.Equal(at, gm.GL_Balls.Select(b => b.transform.position).ToArray());
        TestScene.Type("tap GI_ResumeButton", "wait 0.5");
        Assert.DoesNotContain("popup:", TestScene.Show());
        // Only the first at.Length balls are compared, since more may have come in the meantime.
        Assert.NotEqual(at, gm.GL_Balls.Take(at.Length).Select(b => b.transform.position).ToArray());
        // The escape key opens the pause popup as well and holds game time.
        TestScene.Type("key escape");
        Assert.Contains("popup: PAUSE", TestScene.Show());
        Assert.Equal(0f, Time.timeScale);
        TestScene.Type("tap GI_TitleButton", "wait 1");
        Assert.DoesNotContain("popup:", TestScene.Show());
        // The title button leaves game mode, deactivates every ball and shows the play button.
        Assert.False(gm.GL_IsGameMode);
        Assert.DoesNotContain(gm.GL_Balls, b => b.gameObject.activeSelf);
        Assert.True(Active("GI_PlayButton"));
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Ranking
    //------------------------------------------------
    [Fact]
    public void NewBestIsReportedAndRankedOnTitleAndLeaderboard()
    {
        GameManager gm = Launch();
        // The local user is signed in from launch, so the best score can be reported.
        Assert.True(Social.localUser.authenticated);
        TestScene.Type("tap GI_PlayButton");
        Play(gm, 30, () => gm.GL_TotalScore >= 2);
        WaitForGameOver(gm);
        TestScene.Type("wait 1.5");
        Assert.Equal("1", gm.GI_RankGameOverText.text);
        TestScene.Type("tap GI_CloseButton", "wait 1");
        Assert.Equal("1", gm.GI_RankText.text);
        // The leaderboard is printed to the console; output is captured and the old writer put
        // back in finally, even on failure.
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            TestScene.Type("tap GI_Ranking", "wait 0.5");
        }
        finally
        {
            Console.SetOut(console);
        }
        // The list must hold a first-place line and the saved best score.
        Assert.Contains("1. ", output.ToString());
        Assert.Contains(" " + gm.GL_Prefs.GL_HighScore, output.ToString());
        TestScene.NoErrors();
    }

    //------------------------------------------------
    // Test mode
    //------------------------------------------------
    [Fact]
    public void TestModeUsesItsLockOnAndSpeedStaysOnTheStageAndKeepsTheRobot()
    {
        // BitroboUndead keeps the robot up; the stage, lock-on count and missile speed come from
        // the parameter instead of the prefs.
        TestParameter param = new TestParameter { BitroboUndead = true, StageNumber = PATH_INDEX.STAGE_04, LockOnMax = 3, MissileSpeed = 12f };
        GameManager gm = Launch("", null, true, param);
        TestScene.Type("tap GI_PlayButton");
        Assert.Equal(3, gm.GL_LockOnMax);
        Assert.Equal(12f, gm.GL_MissileSpeed);
        TestScene.Type("wait 1");
        // STAGE_04 plays with 3-bit balls.
        Assert.Equal(BIT_TYPE.BIT_3, gm.GL_ChapterParam.BitType);
        Play(gm, 30, () => gm.GL_TotalScore >= 3);
        // Kills forced past the threshold and 30 s without matching still leave the stage number
        // at 1, the robot up and no popup.
        gm.GL_BallDestroyCount = 1000;
        SetSum(gm, 15);
        TestScene.Type("wait 30");
        Assert.Equal(1, gm.GL_StageNumber);
        Assert.True(gm.GI_BitRobo.activeSelf);
        Assert.DoesNotContain("popup:", TestScene.Show());
        TestScene.NoErrors();
    }
    //------------------------------------------------
    // Rules: lock-on level, points, stage threshold, stars
    //------------------------------------------------

    // Waits for balls, makes the first three visible and numbered 1
    static BitBallController[] ThreeVisibleOnes(GameManager gm)
    {
        TestScene.Type("tap GI_PlayButton");
        SetSum(gm, 15);
        // Waits up to 40 quarter seconds, 10 s of game time, for three active balls.
        for (int i = 0; i < 40 && gm.GL_Balls.Count(b => b.gameObject.activeSelf) < 3; i++) TestScene.Type("wait 0.25");
        BitBallController[] balls = gm.GL_Balls.Where(b => b.gameObject.activeSelf).Take(3).ToArray();
        foreach (BitBallController b in balls)
        {
            // Moving them to y 0 and numbering them 1 gives three equal targets.
            b.transform.position = new Vector3(b.transform.position.x, 0, 0);
            b.GL_BallNumber = 1;
        }
        // One short step lets the game see the changes before the caller acts.
        TestScene.Type("wait 0.02");
        return balls;
    }

    [Fact]
    public void MatchingSumLocksAsManyAsTheLockOnLevel()
    {
        GameManager gm = Launch("", PastTutorial("i\tPOW_LOCKON_COUNT\t2"));
        BitBallController[] balls = ThreeVisibleOnes(gm);
        SetSum(gm, 1);
        // Lock-on level 2 locks two of the three matching balls.
        Assert.Equal(2, balls.Count(b => b.GL_LockOn));
        TestScene.NoErrors();
    }

    // A ball that comes to match is locked while a slot is free, behind a nearer locked one
    [Fact]
    public void NewlyMatchingBallIsLockedBehindANearerLockedOne()
    {
        GameManager gm = Launch("", PastTutorial("i\tPOW_LOCKON_COUNT\t3"));
        BitBallController[] balls = ThreeVisibleOnes(gm);
        // Numbered 2, this ball is not locked when the sum becomes 1, leaving one of the three
        // slots free.
        balls[1].GL_BallNumber = 2;
        SetSum(gm, 1);
        // Placed one unit above ball 0 and renumbered 1, it is farther than a locked ball, yet the
        // free slot locks it.
        balls[1].transform.position = balls[0].transform.position + Vector3.up;
        balls[1].GL_BallNumber = 1;
        TestScene.Type("wait 0.02");
        Assert.True(balls[1].GL_LockOn);
        TestScene.NoErrors();
    }

    // Points by bit type; hexa (number above 9) doubles, stealth doubles, both triple; a
    // continue clear scores nothing but still counts
    [Theory]
    [InlineData(BIT_TYPE.BIT_1, 1, false, false, false, 1)]
    [InlineData(BIT_TYPE.BIT_3, 5, false, false, false, 3)]
    [InlineData(BIT_TYPE.BIT_4, 12, true, false, false, 8)]
    [InlineData(BIT_TYPE.BIT_4, 9, true, false, false, 4)]
    [InlineData(BIT_TYPE.BIT_2, 3, false, true, false, 4)]
    [InlineData(BIT_TYPE.BIT_4, 15, true, true, false, 12)]
    [InlineData(BIT_TYPE.BIT_4, 15, false, false, true, 0)]
    public void ShotBallScoresByTypeHexaAndStealth(BIT_TYPE type, int number, bool hexa, bool stealth, bool cleared, int points)
    {
        GameManager gm = Launch();
        BitBallController ball = ThreeVisibleOnes(gm)[0];
        ball.GL_BitType = type;
        ball.GL_BallNumber = number;
        ball.GL_IsHexaMode = hexa;
        ball.GL_isStealth = stealth;
        int count = gm.GL_BallDestroyCount;
        // Worked rows: BIT_4 number 12 with hexa gives 4 doubled to 8; number 9 is not above 9, so
        // 4; BIT_2 stealth gives 2 doubled to 4; BIT_4 15 with both gives 4 tripled to 12; a
        // continue clear gives 0.
        gm.DestroyBitBall(ball.gameObject, ball, cleared);
        Assert.Equal(points, gm.GL_TotalScore);
        // The kill count rises by one even when the clear scores nothing.
        Assert.Equal(count + 1, gm.GL_BallDestroyCount);
        // A point balloon shows only for a shot, not for a continue clear.
        Assert.Equal(!cleared, TestScene.Show().Contains("text GI_PointText: " + points));
        TestScene.NoErrors();
    }

    // Stage 1-1 ends after more than 10 kills, stage 1-2 after more than 12 + 1
    [Theory]
    [InlineData(1, 10, "STAGE 1-1")]
    [InlineData(1, 11, "STAGE 1-2")]
    [InlineData(2, 13, "STAGE 1-2")]
    [InlineData(2, 14, "STAGE 1-3")]
    public void StageAdvancesAfterMoreThanItsDestroyCount(int stage, int kills, string banner)
    {
        GameManager gm = Launch();
        TestScene.Type("tap GI_PlayButton", "wait 1");
        if (stage == 2)
        {
            // For stage 2, 11 kills first leave stage 1-1; then 13 keeps stage 1-2 and 14 moves to
            // 1-3.
            gm.GL_BallDestroyCount = 11;
            TestScene.Type("wait 0.1");
        }
        gm.GL_BallDestroyCount = kills;
        TestScene.Type("wait 0.1");
        Assert.Equal(banner, gm.GetStageString());
        Assert.Contains("text GI_StageDialog: " + banner, TestScene.Show());
    }

    // In-game stars are doubled after the x2 ad, the login bonus never; saved at game over or
    // for the bonus only
    [Theory]
    [InlineData(false, false, false, 5, false)]
    [InlineData(true, false, false, 10, false)]
    [InlineData(true, true, false, 5, true)]
    [InlineData(true, false, true, 10, true)]
    public void StarsFollowUpdateTotalStarsRule(bool x2, bool bonus, bool gameOver, int added, bool saved)
    {
        GameManager gm = Launch();
        TestScene.Type(x2 ? "tap GI_PlayX2Button" : "tap GI_PlayButton", "wait 0.2");
        if (gameOver) WaitForGameOver(gm);
        int stars = gm.GI_TotalStar;
        // Worked rows: 5 stars stay 5 without the ad, become 10 with it, and stay 5 as a login
        // bonus even after the ad.
        gm.UpdateTotalStar(5, bonus);
        Assert.Equal(stars + added, gm.GI_TotalStar);
        // Saved means the prefs' total points equal the new total: only for the bonus or after
        // game over.
        Assert.Equal(saved, gm.GL_Prefs.GL_TotalPoints == stars + added);
        TestScene.NoErrors();
    }
}
