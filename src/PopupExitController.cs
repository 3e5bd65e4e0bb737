/*
 * Confirms quitting the app: Yes asks GL_SceneMan to exit and then closes the popup, while Cancel
 * only closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupExitController : PopupBaseController {
    public Button GI_YesButton;
    public Button GI_CancelButton;

    void Start() {
    }

    public override void InitPanelType() {
        GI_YesButton.onClick.AddListener(TapYesButton);
        GI_CancelButton.onClick.AddListener(TapCancelButton);
    }

    public void TapYesButton() {
        GL_SceneMan.ExitApplication();
        ClosePopupPanel();
    }

    public void TapCancelButton() {
        ClosePopupPanel();
    }
}
