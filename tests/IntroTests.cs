using Xunit;

// Job 1: the first launch shows the introduction.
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
}
