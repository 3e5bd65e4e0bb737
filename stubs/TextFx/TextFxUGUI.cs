// Stand-in for the TextFx text-effect package (TextFx.TextFxUGUI): a UI Text whose effect player
// does nothing (the letters are not animated).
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
        public void PlayAnimation()
        {
            PlayAnimation(0f, 0);
        }

        public void PlayAnimation(float delay, int index)
        {
        }
    }
}
