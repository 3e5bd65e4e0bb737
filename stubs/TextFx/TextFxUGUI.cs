// Stand-in for the TextFx text-effect package (TextFx.TextFxUGUI): a UI Text whose effect player
// records each time the effect is played instead of animating the letters.
using UnityEngine.UI;

namespace TextFx
{
    public class TextFxUGUI : Text
    {
        public TextFxAnimationManager AnimationManager { get; } = new TextFxAnimationManager();

        public void SetText(string value)
        {
            text = value;
        }
    }

    public class TextFxAnimationManager
    {
        // How many times the effect was played, and with which delay and animation index last.
        public int PlayCount { get; private set; }
        public float LastDelay { get; private set; }
        public int LastIndex { get; private set; }

        public void PlayAnimation()
        {
            PlayAnimation(0f, 0);
        }

        public void PlayAnimation(float delay, int index)
        {
            PlayCount++;
            LastDelay = delay;
            LastIndex = index;
        }
    }
}
