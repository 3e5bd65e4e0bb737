/*
 * Shows the Image sprite that matches the current language, and applies it again on each language
 * change through the callback registered in Start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Guarantees the Image component that SetSpriteByLocalize writes to.
/// </summary>
[RequireComponent(typeof(Image))]

public class SpriteLocalizer : MonoBehaviour
{
    public Sprite GI_Sprite_JPN;
    public Sprite GI_Sprite_ENG;
    public Sprite GI_Sprite_CHNS;
    public Sprite GI_Sprite_CHNT;
    public Sprite GI_Sprite_KOR;
    public Sprite GI_Sprite_FRA;
    public Sprite GI_Sprite_ITA;
    public Sprite GI_Sprite_GER;
    public Sprite GI_Sprite_SPA;
    
    //---------------------------------
    void Start()
    {
		SetSpriteByLocalize();

		// Delegater
		CommonLocalizer.AddTextDelegater(this.SetSpriteByLocalize);
    }

	//---------------------------------
	public void SetSpriteByLocalize()
	{
		string country = CommonLocalizer.LocalizeCountryName();
		Sprite sp = null;

		switch (country)
		{
			case "JPN":		sp = GI_Sprite_JPN; break;
			case "ENG":		sp = GI_Sprite_ENG; break;
			case "CHN_T":	sp = GI_Sprite_CHNT; break;
			case "CHN_S":	sp = GI_Sprite_CHNS; break;
			case "KOR":		sp = GI_Sprite_KOR; break;
			case "FRA":		sp = GI_Sprite_FRA; break;
			case "ITA":		sp = GI_Sprite_ITA; break;
			case "GER":		sp = GI_Sprite_GER; break;
			case "SPA":		sp = GI_Sprite_SPA; break;
			default :	break;
		}

		// With no sprite for the language, English is used, then Japanese; with neither, the
		// object is hidden and the sprite is set to null.
		if (sp == null) {
			if (GI_Sprite_ENG != null) {
				sp = GI_Sprite_ENG;
			} else if (GI_Sprite_JPN != null) {
				sp = GI_Sprite_JPN;
			} else {
		        this.gameObject.SetActive(false);
			}
		}
		this.gameObject.GetComponent<Image>().sprite = sp;
	}
}
