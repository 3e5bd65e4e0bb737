using Xunit;

// The first launch shows the introduction.
public class IntroTests
{
    [Fact]
    public void FreshStartShowsTheFirstIntroductionPage()
    {
        TestScene.Start();
        TestScene.Type("wait 1");
        string screen = TestScene.Show();
        Assert.Contains("text GI_TutorText: Number balls are falling", screen);
        Assert.Contains("text GI_NameText: BIT BALL", screen);
        TestScene.Type("tap GI_NextButton", "wait 0.5");
        Assert.Contains("text GI_TutorText: Tap the bit buttons", TestScene.Show());
        TestScene.NoErrors();
    }

    // The fore tap blocker holds while a page slides in, so a double tap moves one page
    [Fact]
    public void DoubleTapOnNextMovesOnePage()
    {
        TestScene.Start();
        TestScene.Type("wait 1", "tap GI_NextButton", "tap GI_NextButton", "wait 0.5");
        string screen = TestScene.Show();
        Assert.Contains("text GI_TutorText: Tap the bit buttons", screen);
        Assert.DoesNotContain("text GI_TutorText: Number balls", screen);
        TestScene.NoErrors();
    }
}
