/*
 * Replays the name text's first TextFx animation each time this object is enabled.
 */
using UnityEngine;
using DG.Tweening;
using TextFx;

public class MacroBitroboController : MonoBehaviour {

  public TextFxUGUI GI_NameText;

  void OnEnable()
  {
    GI_NameText.AnimationManager.PlayAnimation(0f, 0);
  }

}
