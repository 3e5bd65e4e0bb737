/*
 * Reports whether review prompts use native iOS. init runs once and sets GL_Is_iOSNative to false,
 * and OpeniOSReviewWindow returns at once while that flag is false.
 */
using UnityEngine;


public static class ReviewController
{
	private static bool PV_IsInit = false;

	public static bool GL_Is_iOSNative = false;		// iOSネイティブアプリか？


	public static void init()
	{
		if (PV_IsInit)
		{
			return;
		}
		PV_IsInit = true;

		GL_Is_iOSNative = false;
	}



	public static bool GetReviewStatus()
	{
		init();
		return GL_Is_iOSNative;
	}


    public static void OpeniOSReviewWindow()
    {
        init();

        if (!GL_Is_iOSNative)
        {
            return;
        }

        // レビュー処理はしない
    }

}
