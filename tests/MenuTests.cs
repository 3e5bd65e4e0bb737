/*
 * Drives the title screen's menus through TestScene. Each test writes a prefs file of
 * tab-separated kind, key and value lines, launches the scene on it and types player commands. It
 * then checks the screen text, the recorded sounds and analytics events, and the prefs file the
 * game writes on quit or save. Title sets up a launch past the introduction with today's login
 * bonus already taken. Saved reads back whatever was last written to TestScene.PrefsPath, and
 * relaunching on that same path shows what survives a restart. Every test ends with NoErrors, so
 * an exception thrown by any game script fails it.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The title's menus (power-up, config, legal, remove ads, chapter select,
// exit), the debug panel, remote tuning and analytics; then the rules they rest on.
public class MenuTests
{
    // A launch past the introduction (and, if asked, the tutorial), today's bonus already taken
    static GameManager Title(bool tutorDone = false, string extra = "")
    {
        // A new file under the temp folder, named by a GUID, so no two launches share saved state.
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        // The leading letter matches the value's kind: i for integer, f for float, s for string.
        // LOGIN_BONUS_DATE is today in yyyyMMdd, so no login bonus is offered. The extra lines
        // come last and win over an earlier line with the same key: Title(true,
        // "...POW_LOCKON_COUNT\t7...") shows LEV 7 even though the base text sets it to 1.
        File.WriteAllText(path, "i\tFIRST_EXEC\t1\ni\tAUDIO_BGM_SWITCH\t1\nf\tAUDIO_BGM_VOLUME\t0.8\ni\tAUDIO_SE_SWITCH\t1\n"
            + "f\tAUDIO_SE_VOLUME\t1\ni\tLOCALIZE\t1\ni\tPOW_LOCKON_COUNT\t1\ns\tREMOVE_ADS\tMADADESUYO\n"
            + "s\tLOGIN_BONUS_DATE\t" + DateTime.Now.ToString("yyyyMMdd") + "\n"
            + (tutorDone ? "i\tCURRENT_CHAPTER\t6\ni\tTUTOR_FLAG\t1\n" : "i\tCURRENT_CHAPTER\t1\n") + extra);
        // tutorDone picks chapter 6 with TUTOR_FLAG 1, so Play starts a normal game. Otherwise
        // chapter 1 is current, and its Play opens the HOW_TO popup, as the chapter-select test
        // shows.
        return TestScene.Start(path);
    }

    static string Saved()
    {
        // Holds only what the game has saved so far, so call it after a "quit" or an explicit
        // save.
        return File.ReadAllText(TestScene.PrefsPath);
    }

    [Fact]
    public void PowerUpSpendsStarsRaisesLevelsAndTheNextGameUsesThem()
    {
        // 3700 stars is exactly the sum of the two prices checked below (100 + 3600), so buying
        // both leaves 0.
        GameManager gm = Title(true, "i\tTOTAL_POINTS\t3700\ni\tPOW_LOCKON_COUNT\t7\n");
        TestScene.Type("tap GI_PowerUpButton", "wait 0.5");
        string screen = TestScene.Show();
        Assert.Contains("popup: POWER_UP", screen);
        Assert.Contains("text GI_PointText: 3700", screen);
        Assert.Contains("text GI_SpeedLevNow: LEV 1", screen);
        Assert.Contains("text GI_SpeedPrice: 100", screen);
        Assert.Contains("text GI_LockonLevNow: LEV 7", screen);
        Assert.Contains("text GI_LockonPrice: 3600", screen);
        // The recorded sounds read "name@volume", so clearing them first isolates the sound of
        // this one purchase.
        Engine.Sounds.Clear();
        TestScene.Type("tap GI_SpeedUpButton");
        // The stored speed level is 1 after the buy. The pickup sound plays at volume 1.00 and the
        // button's effect child is shown.
        Assert.Equal(1, gm.GL_Prefs.GL_MissileSpeed);
        Assert.Contains("collect_item_06@1.00", Engine.Sounds);
        Assert.True(Program.Find("GI_SpeedUpButton/Effect").activeSelf);
        TestScene.Type("tap GI_LockonUpButton");
        screen = TestScene.Show();
        Assert.Contains("text GI_PointText: 0", screen);
        Assert.Contains("text GI_LockonLevNow: LEV 8", screen);
        // After the lockon buy, its price and up button are no longer on screen, and Program.Find
        // throws ArgumentException for the missing button.
        Assert.DoesNotContain("GI_LockonPrice", screen);
        Assert.Throws<ArgumentException>(() => Program.Find("GI_LockonUpButton"));
        // too few stars: the alert, nothing bought
        Engine.Sounds.Clear();
        // With 0 stars left the tap plays only the alert click. The level and the star count stay
        // as they were.
        TestScene.Type("tap GI_SpeedUpButton");
        Assert.Equal(new[] { "ui_menu_button_click_22@1.00" }, Engine.Sounds);
        Assert.Equal(1, gm.GL_Prefs.GL_MissileSpeed);
        Assert.Equal(0, gm.GI_TotalStar);
        TestScene.Type("tap GI_PowerUpPanel/GI_CloseButton", "wait 0.5");
        Assert.Contains("text GI_StarText: 0", TestScene.Show());
        TestScene.Type("tap GI_PlayButton", "wait 0.1");
        // The game reads the bought levels through CommonConsts: lockon level 8 and speed level 1.
        Assert.Equal(CommonConsts.GetLockOnCount(8), gm.GL_LockOnMax);
        Assert.Equal(CommonConsts.GetMissileSpeed(1), gm.GL_MissileSpeed);
        // the game-over popup offers the same panel
        TestScene.Type("wait 20", "tap GI_GameOverPanel/GI_PowerupButton", "wait 0.5");
        Assert.Contains("text GI_LockonLevNow: LEV 8", TestScene.Show());
        // Quitting writes the prefs file, so the levels and the spent stars are on disk.
        TestScene.Type("quit");
        Assert.Contains("POW_MISSILE_SPEED\t1\n", Saved());
        Assert.Contains("POW_LOCKON_COUNT\t8\n", Saved());
        Assert.Contains("TOTAL_POINTS\t0\n", Saved());
        TestScene.NoErrors();
    }

    [Fact]
    public void ConfigSetsVolumesLanguageAndPopupChoicesAndSavesThem()
    {
        GameManager gm = Title();
        // The audio manager's music source, whose volume follows the BGM settings.
        AudioSource music = gm.GI_AudioManager.GetComponent<AudioSource>();
        TestScene.Type("tap GI_Config", "wait 0.5");
        Assert.Contains("popup: CONFIG", TestScene.Show());
        Assert.Contains("slider GI_MusicSlider: 0.80", TestScene.Show());
        // The slider changes the volume at once, without closing the panel.
        TestScene.Type("slider GI_MusicSlider 0.3");
        Assert.Equal(0.3f, music.volume, 3);
        // SoundOFF drops the SE slider to 0 and MusicMAX raises the music to 1. The two display
        // buttons turn on the hexa and stealth popup choices.
        TestScene.Type("tap GI_ButtonSoundOFF", "tap GI_ButtonMusicMAX", "tap GI_DispButtonHexa", "tap GI_DispButtonStealth");
        Assert.Equal(1f, music.volume, 3);
        Assert.Contains("slider GI_SoundSlider: 0.00", TestScene.Show());
        // Choosing Japanese swaps the title logo's sprite.
        TestScene.Type("tap GI_LangButton_JPN", "wait 0.3");
        Assert.Equal("GI_Sprite_JPN", Program.Find("GI_MainLogo").GetComponent<Image>().sprite.name);
        Engine.Sounds.Clear();
        TestScene.Type("tap GI_ConfigPanel/GI_CloseButton", "wait 0.5", "tap GI_AppSetting", "wait 0.5");
        Assert.Contains("text GI_LegalText: ライセンス", TestScene.Show());
        // Only one sound is recorded across the close and the legal panel's opening, and it plays
        // at volume 0.00 because sound was switched off.
        Assert.Equal(new[] { "ui_menu_button_beep_11@0.00" }, Engine.Sounds);
        TestScene.Type("quit");
        // LOCALIZE 0 is what choosing Japanese writes here. The popup choices are saved as 1.
        foreach (string kept in new[] { "AUDIO_BGM_VOLUME\t1\n", "AUDIO_SE_SWITCH\t0\n", "LOCALIZE\t0\n", "POPUP_HEXA\t1\n", "POPUP_STEALTH\t1\n" })
        {
            Assert.Contains(kept, Saved());
        }
        // the next launch keeps the language
        TestScene.Start(TestScene.PrefsPath);
        // A relaunch on the same file shows the Japanese logo again.
        TestScene.Type("wait 0.5");
        Assert.Equal("GI_Sprite_JPN", Program.Find("GI_MainLogo").GetComponent<Image>().sprite.name);
        TestScene.NoErrors();
    }

    [Fact]
    public void LegalInfoOpensOnLicenseAndEachTabShowsItsText()
    {
        Title();
        TestScene.Type("tap GI_AppSetting", "wait 0.5");
        Assert.Contains("popup: INFO", TestScene.Show());
        // The legal panel opens on the License tab.
        Assert.Contains("text GI_LegalText: License /", TestScene.Show());
        TestScene.Type("tap GI_PrivacyButton");
        Assert.Contains("text GI_LegalText: Privacy Policy", TestScene.Show());
        TestScene.Type("tap GI_CopyrightButton");
        Assert.Contains("text GI_LegalText: Copyright /", TestScene.Show());
        TestScene.Type("tap GI_TransactButton");
        Assert.Contains("text GI_LegalText: Notation on Commercial Transactions", TestScene.Show());
        TestScene.Type("tap GI_InfoPanel/GI_CloseButton", "wait 0.5");
        // Closing the legal panel leaves no popup open.
        Assert.DoesNotContain("popup:", TestScene.Show());
        TestScene.NoErrors();
    }

    [Fact]
    public void RemoveAdsStoreAnswersUnpaidAndTransactOpensTheLegalTab()
    {
        GameManager gm = Title();
        TestScene.Type("tap GI_RemoveAdsButton", "wait 0.5");
        Assert.Contains("popup: REMOVE_ADS", TestScene.Show());
        Assert.Contains("text GI_PurchaseText: Remove all ads", TestScene.Show());
        // The purchase button's interactable flag shows when a store request is in progress.
        Button purchase = Program.Find("GI_PurchaseButton").GetComponent<Button>();
        foreach (string button in new[] { "GI_PurchaseButton", "GI_RestoreButton" })
        {
            // Purchase and Restore both disable the button until the store answers on the next
            // frame. The product is not owned here, so the remove-ads flag stays false after
            // either one.
            Engine.Tap(Program.Find(button));
            Assert.False(purchase.interactable);
            Engine.Frame();
            Assert.True(purchase.interactable);
            Assert.False(gm.GL_Prefs.GL_PurchaseRemoveAds);
        }
        // The transactions link opens the legal panel on that tab, over the still-open remove-ads
        // panel. The two are then closed in that order.
        TestScene.Type("tap GI_TranButton", "wait 0.5");
        Assert.Contains("popup: INFO", TestScene.Show());
        Assert.Contains("text GI_LegalText: Notation on Commercial Transactions", TestScene.Show());
        TestScene.Type("tap GI_InfoPanel/GI_CloseButton", "wait 0.5", "tap GI_RemoveAdsPanel/GI_CloseButton", "wait 0.5");
        Assert.DoesNotContain("popup:", TestScene.Show());
        TestScene.NoErrors();
    }

    [Fact]
    public void ChapterSelectSwipesReplaysTheIntroductionAndStartsTheTutorial()
    {
        Title();
        TestScene.Type("tap GI_StageSelect", "wait 0.5");
        // Chapter select opens on the current chapter, the second of two panels.
        Assert.Contains("chapter panel: GI_ChapterPrefab(Clone) (2 of 2)", TestScene.Show());
        // A positive swipe moves back to the introduction panel, and a negative one moves forward
        // again.
        TestScene.Type("swipe GI_ChapterTop 400", "wait 0.5");
        Assert.Contains("chapter panel: GI_ChapterIntroPrefab(Clone) (1 of 2)", TestScene.Show());
        TestScene.Type("swipe GI_ChapterTop -400", "wait 0.5");
        Assert.Contains("(2 of 2)", TestScene.Show());
        // Escape closes the chapter panel without opening the exit popup.
        TestScene.Type("key escape", "wait 0.5");
        Assert.DoesNotContain("chapter panel", TestScene.Show());
        Assert.DoesNotContain("popup:", TestScene.Show());
        // Playing the current, tutorial chapter opens its how-to.
        TestScene.Type("tap GI_StageSelect", "wait 0.5", "tap GI_ChapterPrefab(Clone)/GI_PlayButton", "wait 0.5");
        Assert.Contains("popup: HOW_TO", TestScene.Show());

        // A fresh title, then the introduction chapter's Play replays the introduction pages.
        Title();
        TestScene.Type("tap GI_StageSelect", "wait 0.5", "swipe GI_ChapterTop 400", "wait 0.5", "tap GI_ChapterIntroPrefab(Clone)/GI_PlayButton", "wait 1");
        Assert.Contains("text GI_TutorText: Number balls are falling", TestScene.Show());
        TestScene.NoErrors();
    }

    [Fact]
    public void BackKeyOnTheTitleAsksToExitAndYesQuitsWithPrefsSaved()
    {
        Title();
        // On the title, the back key asks whether to exit.
        TestScene.Type("key escape", "wait 0.5");
        Assert.Contains("popup: EXIT", TestScene.Show());
        TestScene.Type("tap GI_CancelButton", "wait 0.5");
        Assert.DoesNotContain("popup:", TestScene.Show());
        // Debug button 5 grants 3000 stars. The TOTAL_POINTS line in the file then shows that
        // answering yes saves the prefs before the quit request.
        TestScene.Type("tap GI_DebugButton5", "key escape", "wait 0.5", "tap GI_YesButton", "wait 0.5");
        Assert.True(Engine.QuitRequested);
        Assert.Contains("TOTAL_POINTS\t3000\n", Saved());
        TestScene.NoErrors();
    }

    [Fact]
    public void DebugStarsAndNoDamageKeepTheRobotAlive()
    {
        GameManager gm = Title(true);
        // The 3000 stars from debug button 5 appear on the power-up panel.
        TestScene.Type("tap GI_DebugButton5", "tap GI_PowerUpButton", "wait 0.5");
        Assert.Contains("text GI_PointText: 3000", TestScene.Show());
        // Debug button 4 turns yellow when no-damage is on. With it on, 20 seconds of play end
        // with no game over and the robot still active.
        TestScene.Type("tap GI_PowerUpPanel/GI_CloseButton", "wait 0.5", "tap GI_DebugButton4");
        Assert.Equal(Color.yellow, gm.GI_DebugButton4.GetComponent<Image>().color);
        TestScene.Type("tap GI_PlayButton", "wait 20");
        Assert.DoesNotContain("popup: GAME_OVER", TestScene.Show());
        Assert.True(gm.GI_BitRobo.activeSelf);
        TestScene.NoErrors();
    }

    // Buttons 1-3: delete all (the next launch is a first one), tutorial done, bonus date cleared
    [Theory]
    [InlineData(1, "FIRST_EXEC", null)]
    [InlineData(2, "TUTOR_FLAG", "1")]
    [InlineData(3, "LOGIN_BONUS_DATE", "")]
    public void DebugButtonsResetThePrefs(int button, string key, string value)
    {
        Title();
        // The quit saves whatever the debug button changed. A null value means the key must be
        // gone from the file.
        TestScene.Type("tap GI_DebugButton" + button, "quit");
        if (value == null) Assert.DoesNotContain(key, Saved());
        else Assert.Contains(key + "\t" + value + "\n", Saved());
        // On relaunch, only button 1 leads back to the introduction, and only button 3 brings the
        // bonus back. Button 2 leads to neither.
        TestScene.Start(TestScene.PrefsPath);
        TestScene.Type("wait 0.5");
        string screen = TestScene.Show();
        Assert.Equal(button == 1, screen.Contains("GI_TutorText"));
        Assert.Equal(button == 3, screen.Contains("popup: BONUS"));
        TestScene.NoErrors();
    }

    [Fact]
    public void RemoteSettingsApplyAfterStart()
    {
        string remote = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N") + ".txt");
        // The file named by REMOTE_SETTINGS holds KEY=value lines.
        File.WriteAllText(remote, "STAGE_HEXA=1\nGRAVITY_START=-5\nUNITYADS_TIME=1\nUNITYADS_SCORE=0\n");
        Environment.SetEnvironmentVariable("REMOTE_SETTINGS", remote);
        try
        {
            Title(true);
            // The remote values apply shortly after start: the hexa stage value right away, and
            // gravity when a game begins.
            TestScene.Type("wait 0.1");
            Assert.Equal(1, CommonData.GL_StageHexa);
            TestScene.Type("tap GI_PlayButton", "wait 0.1");
            Assert.Equal(-5f, Physics2D.gravity.y);
            // With these ad values, closing the game-over popup sends the game-over ad event.
            TestScene.Type("wait 20", "tap GI_GameOverPanel/GI_CloseButton", "wait 0.5");
            Assert.Contains("ADJUST_TOKEN_ADS_GAMEOVER", Engine.Events);
        }
        finally
        {
            // Clearing the variable in finally keeps later launches in this process from reading
            // the file, even when an assertion fails.
            Environment.SetEnvironmentVariable("REMOTE_SETTINGS", null);
        }
        TestScene.NoErrors();
    }

    [Fact]
    public void AnalyticsEventsAreSentAtEachPoint()
    {
        // 100 stars pays for exactly one speed level.
        Title(true, "i\tTOTAL_POINTS\t100\n");
        TestScene.Type("tap GI_PowerUpButton", "wait 0.5", "tap GI_SpeedUpButton", "tap GI_PowerUpPanel/GI_CloseButton", "wait 0.5",
            "tap GI_RemoveAdsButton", "wait 0.5", "tap GI_RemoveAdsPanel/GI_CloseButton", "wait 0.5",
            "tap GI_PlayButton", "wait 20", "tap GI_MovieButton", "wait 20", "tap GI_GameOverPanel/GI_CloseButton", "wait 0.5");
        // Comparing the whole list fixes both the order and the count of events, so any extra or
        // missing event fails the test. The movie button's continue leads to a second game over
        // before the score and playtime events.
        Assert.Equal(new[] { "ADJUST_TOKEN_SESSION_START", "ADJUST_TOKEN_SPEED_LV0_4", "ADJUST_TOKEN_OPEN_PURCHASE",
            "ADJUST_TOKEN_GAME_START", "ADJUST_TOKEN_GAMEOVER_STAGE1", "ADJUST_TOKEN_ADS_CONTINUE", "ADJUST_TOKEN_GAMEOVER_STAGE1",
            "ADJUST_TOKEN_SCORE_100", "ADJUST_TOKEN_PLAYTIME_20" }, Engine.Events);
        TestScene.NoErrors();
    }
    //------------------------------------------------
    // Rules: prefs load/save, the localizer's table, the single-panel managers
    //------------------------------------------------

    [Theory]
    [InlineData("bgm off")]
    [InlineData("se half")]
    [InlineData("remove ads")]
    public void SettingsSurviveARestart(string setting)
    {
        // Each case changes one setting through PlayerPrefsManager, saves, and relaunches on the
        // same file to read it back.
        GameManager gm = Title();
        PlayerPrefsManager prefs = gm.GL_Prefs;
        switch (setting)
        {
            case "bgm off": prefs.SetPrefsBgmSetting(0f); break;
            case "se half": prefs.SetPrefsSeSetting(0.5f); break;
            case "remove ads":
                // only a test may own the product: the store then answers paid
                StandIn.Store.Store.StandInMarkOwned("remove_ads");
                TestScene.Type("tap GI_RemoveAdsButton", "wait 0.5", "tap GI_PurchaseButton");
                Assert.Contains("ADJUST_TOKEN_PURCHASE_REMOVEADS", Engine.Events);
                Assert.False(Program.Find("GI_PurchaseButton").GetComponent<Button>().interactable);
                break;
        }
        prefs.SavePlayerPrefs();
        gm = TestScene.Start(TestScene.PrefsPath);
        prefs = gm.GL_Prefs;
        switch (setting)
        {
            case "bgm off":
                Assert.False(prefs.GL_AudioBgmSwitch);
                // BGM at 0 reloads with the switch off and the music muted.
                Assert.Equal(0f, gm.GI_AudioManager.GetComponent<AudioSource>().volume);
                break;
            case "se half":
                Assert.True(prefs.GL_AudioSeSwitch);
                TestScene.Type("tap GI_Config");
                // SE at 0.5 reloads with the switch still on. The next button beep plays at volume
                // 0.50.
                Assert.Contains("ui_menu_button_beep_11@0.50", Engine.Sounds);
                break;
            case "remove ads": Assert.True(prefs.GL_PurchaseRemoveAds); break;
        }
        TestScene.NoErrors();
    }

    // Every legal tab names a text file that exists (the table gives the other languages the English files)
    [Theory]
    [InlineData(CommonLocalizer.DEF_LOC_JPN, "ライセンス")]
    [InlineData(CommonLocalizer.DEF_LOC_ENG, "License")]
    public void LegalTableNamesExistingFilesInEveryLanguage(int lang, string license)
    {
        Title();
        // Switches the localizer's language directly, without touching the config panel.
        CommonLocalizer.SetLocalizeIndex(lang);
        foreach (string item in new[] { "LICENSE", "PRIVACY", "COPYRIGHT", "TRANSACT" })
        {
            for (int page = 0; page < CommonLocalizer.GetCategoryItemCount("LEGAL", item); page++)
            {
                // Each page of each legal item names a TextAsset under Resources/TextData in this
                // language.
                Assert.NotNull(Resources.Load("TextData/" + CommonLocalizer.GetText("LEGAL", item, page)));
            }
        }
        Assert.StartsWith(license, ((TextAsset)Resources.Load("TextData/" + CommonLocalizer.GetText("LEGAL", "LICENSE"))).text);
        // The transactions text runs to two pages, the first introduction page's text contains a
        // line break, and a page past the end returns the not-found marker.
        Assert.Equal(2, CommonLocalizer.GetCategoryItemCount("LEGAL", "TRANSACT"));
        Assert.Contains("\n", CommonLocalizer.GetText("INTRO", "TEXT", 0));
        Assert.Equal("★★★Text not found.★★★", CommonLocalizer.GetText("LEGAL", "LICENSE", 7));
    }

    // The legal and power-up canvases hold one panel: a request while it closes is dropped
    [Theory]
    [InlineData("GI_AppSetting", "GI_InfoPanel/GI_CloseButton")]
    [InlineData("GI_PowerUpButton", "GI_PowerUpPanel/GI_CloseButton")]
    public void SinglePanelManagersDropARequestMadeWhileClosing(string open, string close)
    {
        Title();
        // The second open is typed right after the close, with no wait, so it arrives while the
        // panel is still closing and is dropped. A later open works again.
        TestScene.Type("tap " + open, "wait 0.5", "tap " + close, "tap " + open, "wait 0.5");
        Assert.DoesNotContain("popup:", TestScene.Show());
        TestScene.Type("tap " + open, "wait 0.5");
        Assert.Contains("popup:", TestScene.Show());
        TestScene.NoErrors();
    }
}
