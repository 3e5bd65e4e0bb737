/*
 * Plays from a fresh launch through TestScene and checks the login bonus, relaunches, the
 * tutorial, language choice and popup ordering. PassIntro taps Next once per localized
 * introduction page. Aim finds the lowest visible ball and toggles bit buttons until the bit
 * panel's sum equals its number. PlayStage repeats Aim in quarter-second steps until the popup
 * manager reports a popup, so it relies on each stage ending in one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The title with its login bonus, a later launch, the tutorial; then the rules they rest on.
public class TitleTutorialTests
{
    // Every introduction page's Next, the last one closing the introduction
    static void PassIntro()
    {
        // The first wait lets the opening page settle before any Next is tapped.
        TestScene.Type("wait 1");
        // One tap per page of the INTRO TEXT category; the last Next closes the introduction. With
        // three pages, that is three taps.
        for (int i = CommonLocalizer.GetCategoryItemCount("INTRO", "TEXT"); i > 0; i--)
        {
            TestScene.Type("tap GI_NextButton", "wait 0.5");
        }
        TestScene.Type("wait 0.5");
    }

    static PopupManager Popups(GameManager gm)
    {
        // Popup state is kept on the PopupManager component of the popup canvas.
        return gm.GI_PopupCanvas.GetComponent<PopupManager>();
    }

    static List<BitBallController> Balls()
    {
        // Active engine objects that carry a BitBallController; inactive ones are skipped.
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BitBallController>()).Where(b => b != null).ToList();
    }

    // Taps the bit buttons so that the panel's sum is the lowest visible ball's number
    static void Aim(GameManager gm)
    {
        // The lowest ball is the one nearest the floor. Hidden balls are ignored, and with none
        // visible nothing is tapped.
        BitBallController target = Balls().Where(b => b.GL_Visible).OrderBy(b => b.transform.position.y).FirstOrDefault();
        if (target == null) return;
        BitPanelController panel = gm.GL_BitPanel;
        for (int k = 0; k < panel.GL_BitCount; k++)
        {
            // Bit k of the ball's number decides whether button k must be on. For ball 5 (binary
            // 101) with the sum at 1, only bit 2 differs, so one tap of button 2 makes the sum 5.
            if (panel.PV_BitCon[k].GL_Status != ((target.GL_BallNumber >> k & 1) == 1))
            {
                int before = panel.GL_Sum;
                TestScene.Type("tap GI_BitPanel/GI_BitButton_" + k);
                // A tap flips exactly its own bit, so the sum changes by XOR with 1 << k.
                Assert.Equal(before ^ (1 << k), panel.GL_Sum);
            }
        }
    }

    // Plays a tutorial stage until a popup opens; returns the numbers of the balls seen
    static HashSet<int> PlayStage(GameManager gm)
    {
        HashSet<int> numbers = new HashSet<int>();
        bool locked = false;
        // At most 120 steps of 0.25 s, which is 30 s of game time, so a stage that never opens a
        // popup ends the loop instead of running forever.
        for (int i = 0; i < 120 && Popups(gm).GL_PopupType == POPUP_TYPE.NONE; i++)
        {
            Aim(gm);
            TestScene.Type("wait 0.25");
            foreach (BitBallController b in Balls())
            {
                numbers.Add(b.GL_BallNumber);
                // Records whether any visible ball was ever locked on, which shows that the aiming
                // worked.
                locked |= b.GL_LockOn && b.GL_Visible;
            }
        }
        Assert.True(locked, "no visible ball was locked");
        return numbers;
    }

    [Fact]
    public void TitleAfterTheIntroductionOffersTheBonusAndAcceptAddsTheStars()
    {
        GameManager gm = TestScene.Start();
        PassIntro();
        string screen = TestScene.Show();
        Assert.DoesNotContain("GI_TutorText", screen);
        Assert.Contains("popup: BONUS", screen);
        // The first day's bonus is 300 stars. No game has been played yet, so the score is 0 and
        // the rank is "-".
        Assert.Contains("text GI_BonusText: 300", screen);
        Assert.Equal("0", gm.GI_ScoreText.text);
        Assert.Equal("-", gm.GI_RankText.text);
        Assert.Contains("text GI_StarText: 0", screen);
        foreach (string button in new[] { "GI_PlayButton", "GI_PowerUpButton", "GI_RemoveAdsButton", "GI_Config", "GI_AppSetting", "GI_StageSelect", "GI_Ranking" })
        {
            Assert.True(Program.Find(button).activeInHierarchy, button);
        }
        // The link buttons take turns, one at a time
        AdsPanelManager ads = gm.GI_AdsPanel.GetComponent<AdsPanelManager>();
        // The link buttons rotate: after 10 s the first one is hidden and the next one is shown.
        Assert.True(ads.GI_LinkTryPointer.gameObject.activeSelf);
        TestScene.Type("wait 10");
        Assert.False(ads.GI_LinkTryPointer.gameObject.activeSelf);
        Assert.True(ads.GI_LinkSlimio.gameObject.activeSelf);

        // Accepting closes the bonus popup, and the 300 stars reach the saved file on quit.
        TestScene.Type("tap GI_AcceptButton", "wait 0.5");
        screen = TestScene.Show();
        Assert.DoesNotContain("popup:", screen);
        Assert.Contains("text GI_StarText: 300", screen);
        TestScene.Type("quit");
        Assert.Contains("TOTAL_POINTS\t300", File.ReadAllText(TestScene.PrefsPath));
        TestScene.NoErrors();
    }

    [Fact]
    public void LaterLaunchShowsTheSavedScoreAndStarsWithoutIntroductionOrSecondBonus()
    {
        GameManager gm = TestScene.Start();
        PassIntro();
        TestScene.Type("tap GI_AcceptButton", "wait 0.5");
        // Sets a high score so the next launch can show it.
        gm.GL_Prefs.SetHighScore(120);
        TestScene.Type("quit");

        // A relaunch on the same day skips the introduction and offers no second bonus.
        TestScene.Start(TestScene.PrefsPath);
        TestScene.Type("wait 1");
        string screen = TestScene.Show();
        Assert.DoesNotContain("GI_TutorText", screen);
        Assert.DoesNotContain("popup:", screen);
        Assert.Contains("text GI_ScoreText: 120", screen);
        Assert.Contains("text GI_StarText: 300", screen);
        TestScene.NoErrors();
    }

    [Fact]
    public void TutorialRunsTheThreeStagesAndReturnsToTheTitleWithDoublePoints()
    {
        GameManager gm = TestScene.Start();
        PassIntro();
        // The first Play, with the tutorial unfinished, opens the 2-bit how-to.
        TestScene.Type("tap GI_AcceptButton", "wait 0.5", "tap GI_PlayButton", "wait 2");
        Assert.Equal(POPUP_TYPE.HOW_TO, Popups(gm).GL_PopupType);
        Assert.Equal(HOWTO_TYPE.BIT_2, gm.GI_PopupHowTo.GL_Type);
        HashSet<int> demo = new HashSet<int>();
        // The demo panel's sum is sampled four times over 3.2 s, and more than one distinct value
        // shows the demo animating.
        for (int i = 0; i < 4; i++)
        {
            TestScene.Type("wait 0.8");
            demo.Add(gm.GI_PopupHowTo.GI_BinCon2.GI_TutorBitPanel.GL_Sum);
        }
        Assert.True(demo.Count > 1, "the 2-bit demo does not run");

        // 2-bit stage: balls 0..3, then the praise text and the 3-bit how-to
        TestScene.Type("tap GI_HowToPanel/GI_CloseButton", "wait 0.5");
        HashSet<int> numbers = PlayStage(gm);
        // Every number a 2-bit panel can make, 0 to 3, must have fallen during the stage.
        Assert.Subset(new HashSet<int> { 0, 1, 2, 3 }, numbers);
        Assert.Contains("text GI_PraiseText05: EXCELLENT!", TestScene.Show());
        Assert.Equal(HOWTO_TYPE.BIT_3, gm.GI_PopupHowTo.GL_Type);

        TestScene.Type("wait 2", "tap GI_HowToPanel/GI_CloseButton", "wait 0.5");
        PlayStage(gm);
        Assert.Equal(HOWTO_TYPE.BIT_4, gm.GI_PopupHowTo.GL_Type);

        // 4-bit how-to, then the power-up how-to, then the 4-bit stage and the tutorial's end
        TestScene.Type("wait 2", "tap GI_HowToPanel/GI_CloseButton", "wait 0.5");
        // Closing the 4-bit how-to opens the power-up how-to before the stage starts.
        Assert.Equal(HOWTO_TYPE.POWER_UP, gm.GI_PopupHowTo.GL_Type);
        Assert.Equal(POPUP_TYPE.HOW_TO, Popups(gm).GL_PopupType);
        TestScene.Type("tap GI_HowToPanel/GI_CloseButton", "wait 0.5");
        PlayStage(gm);
        TestScene.Type("wait 2");
        Assert.Equal(POPUP_TYPE.TUTOR_END, Popups(gm).GL_PopupType);

        // Closing the tutorial's end popup returns to the title with the double-points Play
        // button. No balls remain, and the saved chapter is GAME.
        TestScene.Type("tap GI_TutorEndPanel/GI_CloseButton", "wait 1");
        Assert.Equal(POPUP_TYPE.NONE, Popups(gm).GL_PopupType);
        Assert.True(Program.Find("GI_PlayX2Button").activeInHierarchy);
        Assert.Empty(Balls());
        Assert.Equal(CHAPTER_ID.GAME, gm.GL_Prefs.GL_CurrentChapter);
        TestScene.NoErrors();
    }

    // Balls that reach the floor after the robot is lost do not clear the chapter
    [Fact]
    public void LosingInTheTutorialLeavesTheChapterWhereItWas()
    {
        GameManager gm = TestScene.Start();
        PassIntro();
        TestScene.Type("tap GI_AcceptButton", "wait 0.5", "tap GI_PlayButton", "wait 2", "tap GI_HowToPanel/GI_CloseButton");
        // Waits up to 10 s for the first ball, then moves it onto the robot so that the robot is
        // destroyed.
        for (int i = 0; i < 40 && Balls().Count == 0; i++) TestScene.Type("wait 0.25");
        Balls()[0].transform.position = gm.GI_BitRobo.transform.position;
        TestScene.Type("wait 0.1");
        Assert.False(gm.GI_BitRobo.activeSelf);
        // One more ball short of the clear count, so a ball reaching the floor after the loss
        // would clear the stage if losing did not stop it.
        gm.GL_BallDestroyCount = gm.GL_ChapterParam.ClearCount - 1;
        TestScene.Type("wait 5");
        Assert.Equal(POPUP_TYPE.GAME_OVER, Popups(gm).GL_PopupType);
        Assert.Equal(CHAPTER_ID.TUTOR_BIT_2, gm.GL_Prefs.GL_CurrentChapter);
        TestScene.NoErrors();
    }

    // On a later day the bonus is GetLoginBonus of the levels, and none once both are at the top
    [Theory]
    [InlineData(3, 2, true)]
    [InlineData(-1, -1, false)]
    public void LaterDayBonusFollowsTheLevels(int lockon, int speed, bool offered)
    {
        GameManager gm = TestScene.Start();
        PassIntro();
        TestScene.Type("tap GI_AcceptButton", "wait 0.5");
        // A negative data value stands for the top level of that kind.
        gm.GL_Prefs.SetPrefsLockonCount(lockon < 0 ? CommonConsts.GetLockOnLevelMax() : lockon);
        gm.GL_Prefs.SetPrefsMissileSpeed(speed < 0 ? CommonConsts.GetMissileSpeedLevelMax() : speed);
        // An old bonus date makes the next launch count as a later day.
        PlayerPrefs.SetString("LOGIN_BONUS_DATE", "20000101");
        TestScene.Type("quit");

        gm = TestScene.Start(TestScene.PrefsPath);
        TestScene.Type("wait 1");
        Assert.Equal(offered ? POPUP_TYPE.BONUS : POPUP_TYPE.NONE, Popups(gm).GL_PopupType);
        if (offered)
        {
            Assert.Contains("text GI_BonusText: " + CommonConsts.GetLoginBonus(lockon, speed), TestScene.Show());
            TestScene.Type("tap GI_AcceptButton", "wait 0.5");
            // 300 from the first day plus the later day's bonus.
            Assert.Equal(300 + CommonConsts.GetLoginBonus(lockon, speed), gm.GL_Prefs.GL_TotalPoints);
        }
        TestScene.NoErrors();
    }

    // The first launch picks the language from the system's (Japanese, Chinese, else English),
    // keeps it for the intro pages and saves it
    [Theory]
    [InlineData("ja_JP.UTF-8", "数字ボール", CommonLocalizer.DEF_LOC_JPN)]
    [InlineData("zh_TW.UTF-8", "數字球", CommonLocalizer.DEF_LOC_CHN_T)]
    [InlineData("zh_CN.UTF-8", "数字球", CommonLocalizer.DEF_LOC_CHN_S)]
    [InlineData("fr_FR.UTF-8", "Number balls", CommonLocalizer.DEF_LOC_ENG)]
    public void FirstLaunchSpeaksTheSystemLanguage(string lang, string firstPage, int saved)
    {
        // The language comes from LANG, and French falls back to English.
        GameManager gm = TestScene.Start(lang: lang);
        TestScene.Type("wait 1");
        Assert.Contains("text GI_TutorText: " + firstPage, TestScene.Show());
        Assert.Equal(saved, gm.GL_Prefs.GL_LocalizeIndex);
        TestScene.NoErrors();
    }

    // A popup asked for while another closes opens after it; of several, the last one asked for
    [Fact]
    public void PopupAskedForWhileAnotherClosesOpensAfterIt()
    {
        POPUP_TYPE[] asked = { POPUP_TYPE.CONFIG, POPUP_TYPE.EXIT };
        GameManager gm = TestScene.Start();
        PassIntro();
        Assert.Equal(POPUP_TYPE.BONUS, Popups(gm).GL_PopupType);
        // Waiting 0.4 s leaves the bonus popup still closing, so GL_PopupType stays BONUS while
        // the requests arrive.
        TestScene.Type("tap GI_AcceptButton", "wait 0.4");
        Assert.True(Popups(gm).GL_IsClosing);
        foreach (POPUP_TYPE type in asked)
        {
            Popups(gm).OpenPanel(type);
        }
        Assert.Equal(POPUP_TYPE.BONUS, Popups(gm).GL_PopupType);
        TestScene.Type("wait 1");
        // Of CONFIG and then EXIT, only the last one asked for opens once the bonus has closed.
        Assert.Equal(asked.Last(), Popups(gm).GL_PopupType);
        TestScene.NoErrors();
    }
}
