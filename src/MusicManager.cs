/*
 * Plays one looping background tune at a time, loaded from Resources by the MUSIC_TYPE member's
 * name, at the volume read from the player's BGM settings. Init must run first because it fetches
 * the AudioSource that every other method uses. Two flags separate what was asked for from what
 * the AudioSource is doing: PV_IsPlaying means a tune was requested and not stopped, and
 * PV_IsPaused marks a pause on top of that. Because of this split, a volume of 0 can stop the
 * source and SetVolume can start the tune again later. A fade-out runs as a coroutine held in
 * PV_Fade, and StopFade cancels it and restores the volume before any new play or stop.
 */
using System.Collections;
using UnityEngine;

//=================================================
// BGM再生管理 (GameManager.GI_AudioManager)
//=================================================
public class MusicManager : MonoBehaviour
{
    // 楽曲パス (Resources/Music/<MUSIC_TYPE>)
    private const string DEF_MUSIC_PATH = "Music/";

    private AudioSource PV_Source;
    private MUSIC_TYPE  PV_Type;                 // 再生中の曲
    private float       PV_Volume    = 1.0f;     // 設定音量 (0 = OFF)
    private bool        PV_IsPlaying = false;    // 再生指示中 (一時停止中も含む)
    private bool        PV_IsPaused  = false;    // 一時停止中
    private Coroutine   PV_Fade      = null;     // フェードアウト処理

    //---------------------------------------------
    // 初期化
    //---------------------------------------------
    public void Init(PlayerPrefsManager prefs)
    {
        PV_Source = gameObject.GetComponent<AudioSource>();
        PV_Source.loop = true;
        SetVolume(prefs.GL_AudioBgmSwitch ? prefs.GL_AudioBgmVolume : 0.0f);
    }

    //---------------------------------------------
    // 再生：種類の曲をループ再生
    //---------------------------------------------
    public void PlayMusic(MUSIC_TYPE type)
    {
        // The same tune already playing goes on (StageLoop asks again after a continue).
        if (PV_IsPlaying && !PV_IsPaused && PV_Fade == null && PV_Type == type)
        {
            return;
        }

        StopFade();
        PV_Source.Stop();
        PV_Type          = type;
        // The enum name is the file name, so GAME_NORMAL loads Music/GAME_NORMAL. If no such file
        // exists, Resources.Load gives null and nothing is heard.
        PV_Source.clip   = (AudioClip)Resources.Load(DEF_MUSIC_PATH + type.ToString());
        PV_Source.volume = PV_Volume;
        PV_IsPlaying = true;
        PV_IsPaused  = false;
        // Volume 0 is off: the tune is kept and starts when the volume is raised.
        if (PV_Volume > 0.0f)
        {
            PV_Source.Play();
        }
    }

    //---------------------------------------------
    // 停止：フェードあり/なし
    //---------------------------------------------
    public void StopMusic(bool fade, float duration)
    {
        // The flags are cleared before the fade begins, so a later SetVolume cannot restart a tune
        // that is fading out or has faded out.
        PV_IsPlaying = false;
        PV_IsPaused  = false;
        StopFade();
        // If the source is not running there is nothing to fade, so it is stopped at once instead.
        if (fade && duration > 0.0f && PV_Source.isPlaying)
        {
            PV_Fade = StartCoroutine(FadeOut(duration));
        }
        else
        {
            PV_Source.Stop();
        }
    }

    //---------------------------------------------
    // 一時停止・再開
    //---------------------------------------------
    public void pauseMusic()
    {
        if (!PV_IsPlaying || PV_IsPaused)
        {
            return;
        }
        PV_IsPaused = true;
        PV_Source.Pause();
    }

    public void resumeMusic()
    {
        if (!PV_IsPaused)
        {
            return;
        }
        PV_IsPaused = false;
        // At volume 0 the source was stopped rather than paused, so it stays silent here. Raising
        // the volume later replays the tune from its start through SetVolume.
        if (PV_Volume > 0.0f)
        {
            PV_Source.UnPause();
        }
    }

    //---------------------------------------------
    // 音量 (0 = OFF)
    //---------------------------------------------
    public void SetVolume(float volume)
    {
        PV_Volume = volume;
        if (PV_Fade != null)
        {
            // A running fade-out reads PV_Volume each frame.
            return;
        }
        PV_Source.volume = volume;
        if (volume <= 0.0f)
        {
            if (PV_Source.isPlaying)
            {
                PV_Source.Stop();
            }
        }
        else if (PV_IsPlaying && !PV_IsPaused && !PV_Source.isPlaying)
        {
            PV_Source.Play();
        }
    }

    //---------------------------------------------
    // フェードアウト (scaled time)
    //---------------------------------------------
    private IEnumerator FadeOut(float duration)
    {
        float time = 0.0f;
        while (time < duration)
        {
            // The level falls from the set volume toward 0. For example, with a duration of 2 and
            // a time of 0.5 it is 75% of PV_Volume. Because PV_Volume is read every frame, a
            // SetVolume call during the fade takes effect at once. With Time.timeScale at 0 the
            // time never grows and the fade stalls.
            PV_Source.volume = PV_Volume * (1.0f - (time / duration));
            yield return null;
            time += Time.deltaTime;
        }
        PV_Source.Stop();
        PV_Source.volume = PV_Volume;
        PV_Fade = null;
    }

    private void StopFade()
    {
        if (PV_Fade != null)
        {
            StopCoroutine(PV_Fade);
            PV_Fade = null;
            // A fade cut off midway leaves the source at a reduced level, and this puts it back to
            // the setting.
            PV_Source.volume = PV_Volume;
        }
    }
}
