/**
 * 	GunBit
 * 	サウンド再生
 * 
 * 	@data 2016/04/14
 */
using System.Collections.Generic;
using UnityEngine;

/// サウンド再生オペレータクラス(static)
public static class SoundPlayer
{

#region CONSTANT DATAS
	/// <summary>
	/// Resource paths passed to Resources.Load, relative to a Resources folder and written without
	/// file extensions.
	/// </summary>
	private const string	DEF_SOUND_SYSTEMCLICK		= "Sound/UI_Beep_Double_Quick_Bright_stereo";

	private const string	DEF_SOUND_TAP_BITBUTTON		= "Sound/BitButtonClick01";
	private const string	DEF_SOUND_LOCK_ON			= "Sound/UI_Animate_Hi-Pitch_Appear_stereo";
	private const string	DEF_SOUND_GET_STAR			= "Sound/UI_Beep_Double_Quick_Smooth_stereo";
	private const string	DEF_SOUND_DESTROY_BALL1		= "Sound/BallDestroy01";
	private const string	DEF_SOUND_DESTROY_BALL2		= "Sound/BallDestroy02B";
	private const string	DEF_SOUND_DESTROY_BALL3		= "Sound/BallDestroy03B";
	private const string	DEF_SOUND_DESTROY_BOSS		= "Sound/sci-fi_weapon_blaster_laser_boom_03";
	private const string	DEF_SOUND_DESTROY_ROBO		= "Sound/sci-fi_shield_power_deflect_boom_02";

	private const string	DEF_SOUND_POPUP_OPEN		= "Sound/ui_menu_button_beep_11";
	private const string	DEF_SOUND_SCROLL_CHAPTER	= "Sound/ui_menu_button_scroll_02";
	private const string	DEF_SOUND_SELECT_CHAPTER	= "Sound/collect_item_02";
	private const string	DEF_SOUND_POWER_UP			= "Sound/ui_menu_button_confirm_11";
	private const string	DEF_SOUND_BONUS_POINT		= "Sound/collect_item_06";
	private const string	DEF_SOUND_ALERT				= "Sound/ui_menu_button_click_22";

	private const string	DEF_SOUND_LOCKON_LOOP		= "Sound/SPACE_WARP_Complex_06_stereo";

	private const string	DEF_RARE_TUTOR_CLEAR		= "Sound/MUSIC_EFFECT_Platform_Positive_03a_Fast_stereo";
	private const string	DEF_RARE_GAME_CLEAR			= "Sound/MAGIC_SPELL_Morphing_Synth_Harp_Scales_stereo";

#endregion

#region STATIC DATA AREA
	/// <summary>
	/// When false, every play method returns without sound; it does not stop a lock-on loop that is
	/// already playing.
	/// </summary>
	private static bool			PV_IsPlayEnabled	= true;
	/// サウンド再生可能状態
	private static float		PV_Volume			= 1.0f;
	/// サウンド再生音量

	/// 音源情報
	private class AudioClipInfo
	{
		/// <summary>
		/// Pairs a loaded clip with its resource path and its dictionary key.
		/// </summary>
		public string	resourceName;
		public string	name;
		public AudioClip	clip;

		public AudioClipInfo( string resourceName, string name, AudioClip resource)
		{
			this.resourceName = resourceName;
			this.name = name;
			this.clip = resource;
		}
	}
	/// <summary>
	/// Keyed by the sound type's numeric value as a decimal string, because ToString("d") is used
	/// both when loading and when playing; a type whose value is 4 is stored under "4".
	/// </summary>
	private static Dictionary<string, AudioClipInfo>	PV_AudioClips;		/// ロードした音源情報

	/// <summary>
	/// Created on the first one-shot and reused by every later one.
	/// </summary>
	private static GameObject	PV_SoundPlayerObj	= null;
	/// サウンド再生オブジェクト
	private static AudioSource	PV_AudioSource		= null;
	/// AudioSourceコンポーネント

	private static GameObject	PV_LockOnSoundObj	= null;
	/// サウンド再生オブジェクト
	private static AudioSource	PV_LockOnSource		= null;
	/// AudioSourceコンポーネント
	private static AudioClip	PV_LockOnClip		= null;
	/// ロックオン音情報

	private static bool			PV_IsInit			= false;
#endregion

#region PUBLIC FUNCTIONS

	/// <summary>
	/// Must run before PlaySE, because the dictionary is created only here; later calls do nothing.
	/// </summary>
	public static void Init()
	{
		if ( PV_IsInit ){	return;}
		PV_IsInit		= true;

		PV_AudioClips	= new Dictionary<string,AudioClipInfo>();

		// サウンドロード
		for ( int i = 0; i < 15; ++i ){
			// Each i from 0 to 14 is cast to a sound type and must hit a case; otherwise the
			// SystemClick defaults are used and Add throws on the repeated key.
			SOUND_TYPE		stype	= SOUND_TYPE.SystemClick;
			string	sname	= DEF_SOUND_SYSTEMCLICK;

			switch ( (SOUND_TYPE)i ){
			case SOUND_TYPE.SystemClick:
				stype	= SOUND_TYPE.SystemClick;		sname	= DEF_SOUND_SYSTEMCLICK;
				break;
			case SOUND_TYPE.TapBitButton:
				stype	= SOUND_TYPE.TapBitButton;		sname	= DEF_SOUND_TAP_BITBUTTON;
				break;
			case SOUND_TYPE.LockOn:
				stype	= SOUND_TYPE.LockOn;			sname	= DEF_SOUND_LOCK_ON;
				break;
			case SOUND_TYPE.GetStar:
				stype	= SOUND_TYPE.GetStar;			sname	= DEF_SOUND_GET_STAR;
				break;
			case SOUND_TYPE.DestroyBall1:
				stype	= SOUND_TYPE.DestroyBall1;		sname	= DEF_SOUND_DESTROY_BALL1;
				break;
			case SOUND_TYPE.DestroyBall2:
				stype	= SOUND_TYPE.DestroyBall2;		sname	= DEF_SOUND_DESTROY_BALL2;
				break;
			case SOUND_TYPE.DestroyBall3:
				stype	= SOUND_TYPE.DestroyBall3;		sname	= DEF_SOUND_DESTROY_BALL3;
				break;
			case SOUND_TYPE.DestroyBossBall:
				stype	= SOUND_TYPE.DestroyBossBall;	sname	= DEF_SOUND_DESTROY_BOSS;
				break;
			case SOUND_TYPE.DestroyBitRobo:
				stype	= SOUND_TYPE.DestroyBitRobo;	sname	= DEF_SOUND_DESTROY_ROBO;
				break;
			case SOUND_TYPE.PopupOpen:
				stype	= SOUND_TYPE.PopupOpen;			sname	= DEF_SOUND_POPUP_OPEN;
				break;
			case SOUND_TYPE.ScrollChapter:
				stype	= SOUND_TYPE.ScrollChapter;		sname	= DEF_SOUND_SCROLL_CHAPTER;
				break;
			case SOUND_TYPE.SelectChapter:
				stype	= SOUND_TYPE.SelectChapter;		sname	= DEF_SOUND_SELECT_CHAPTER;
				break;
			case SOUND_TYPE.PowerUp:
				stype	= SOUND_TYPE.PowerUp;			sname	= DEF_SOUND_POWER_UP;
				break;
			case SOUND_TYPE.BonusPoint:
				stype	= SOUND_TYPE.BonusPoint;		sname	= DEF_SOUND_BONUS_POINT;
				break;
			case SOUND_TYPE.Alert:
				stype	= SOUND_TYPE.Alert;				sname	= DEF_SOUND_ALERT;
				break;
			default:
				break;
			}
			AudioClipInfo	info	= LoadSound( stype, sname );
			PV_AudioClips.Add( stype.ToString( "d" ), info );
		}

		// The lock-on loop clip is kept apart from the dictionary and is played only through
		// PlayLockOnSound.
		PV_LockOnClip	= (AudioClip)Resources.Load( DEF_SOUND_LOCKON_LOOP );
	}

	/// 音源ロード
	private static AudioClipInfo	LoadSound( SOUND_TYPE stype, string	name )
	{
		// Resources.Load returns null for a missing path, so the info then holds a null clip.
		AudioClip	clip	= (AudioClip)Resources.Load( name );

		return	new AudioClipInfo( name, stype.ToString( "d" ), clip );
	}

	/// 音声:ON/OFF
	public static void SetSoundVolume( bool sw, float vol )
	{
		// Both values are read only when a sound is next started.
		SetSEEnabled( sw );
		SetSEVolume( vol );
	}

	/// SE:ON/OFF
	public static void SetSEEnabled( bool flag )
	{
		PV_IsPlayEnabled	= flag;
	}

	/// SE:音量設定
	public static void SetSEVolume( float value )
	{
		// Stored as given and applied to the source at the next play.
		PV_Volume	= value;
	}

	/// SE再生
	public static bool PlaySE( SOUND_TYPE seType )
	{
		// Returns false when sound is off or the type was never loaded, and true once the clip is
		// handed to PlaySound.
		if ( !PV_IsPlayEnabled ){	return	false;}

		string	key	= seType.ToString( "d" );

		if ( !PV_AudioClips.ContainsKey( key )	)	{	return	false;}

		AudioClipInfo	clipInfo	= PV_AudioClips[key];
		PlaySound( clipInfo.clip );

		return	true;
	}

	/// 汎用サウンド再生
	private static void PlaySound( AudioClip ac )
	{
		if ( !PV_IsPlayEnabled ){	return;}

		// Unity's == treats a destroyed object as null, so the player object is recreated if a
		// scene change destroyed it.
		if ( PV_SoundPlayerObj == null )	{
			PV_SoundPlayerObj	= new GameObject( "SoundPlayer" );
			PV_AudioSource	= PV_SoundPlayerObj.AddComponent<AudioSource>();
		}

		PV_AudioSource.volume	= PV_Volume;

		// PlayOneShot lets clips overlap on the one source, and the source volume set just above
		// scales them.
		PV_AudioSource.PlayOneShot( ac );
	}

	/// ロックオン音：再生
	public static void PlayLockOnSound()
	{
		if ( !PV_IsPlayEnabled ){	return;}

		if ( PV_LockOnSoundObj == null )	{
			PV_LockOnSoundObj	= new GameObject( "LockOnPlayer" );
			PV_LockOnSource	= PV_LockOnSoundObj.AddComponent<AudioSource>();
			PV_LockOnSource.clip	= PV_LockOnClip;
			PV_LockOnSource.loop	= true;
		}

		// The loop is started once; repeated calls while it plays change nothing, not even its
		// volume.
		if ( PV_LockOnSource.isPlaying )	{	return;}

		// The loop plays at 80% of the SE volume, so a volume of 0.5 gives 0.4.
		PV_LockOnSource.volume	= PV_Volume * 0.8f;
		PV_LockOnSource.Play();
	}

	/// ロックオン音：再生停止
	public static void StopLockOnSound()
	{
		// Does nothing if the loop player was never created; otherwise it stops the loop even
		// while sound is disabled.
		if ( PV_LockOnSoundObj == null )	{	return;}

		PV_LockOnSource.Stop();
	}

	/// レア音再生
	public static void PlayRareSound( RareSoundType seType )
	{
		if ( !PV_IsPlayEnabled ){	return;}

		string	seName	= string.Empty;

		switch ( seType ){
		case RareSoundType.GameClear:
			seName	= DEF_RARE_GAME_CLEAR;
			break;
		case RareSoundType.TutorialClear:
			seName	= DEF_RARE_TUTOR_CLEAR;
			break;
		// Any other rare type returns without playing.
		default:
			return;
		}

		// Rare clips are loaded on each call rather than cached in the dictionary.
		AudioClip	clip	= (AudioClip)Resources.Load( seName );

		PlaySound( clip );
	}
#endregion
}
