/*
 * Opens the address held in GI_LinkURL through Application.OpenURL each time TapLinkButton is
 * called, so each tap hands the same string to the platform.
 */
using UnityEngine;

//--------------------------------------------------------------
// リンクボタン (AdsPanelManagerのリンク画像)
//--------------------------------------------------------------
public class LinkButtonController : MonoBehaviour
{
    public string GI_LinkURL;       // 開くURL

    //------------------------------------------------
    // タップでURLを開く
    //------------------------------------------------
    public void TapLinkButton()
    {
        Application.OpenURL(GI_LinkURL);
    }
}
