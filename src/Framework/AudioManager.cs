/*
 * Plays music and sound effects by numeric id, loading clips through AssetMgr. The music uses one
 * looping AudioSource that is created on first use. Each sound id gets its own AudioSource, which
 * is reused. The music switch is stored in globalData; the sound and vibration switches are stored
 * in PlayerPrefs, default to on and are saved at once. StopMusic and ResumeMusic share
 * m_musicStopped, so music requested while stopped stays silent until it is resumed.
 */
using System.Collections.Generic;
using UnityEngine;

// 音乐与音效：声音按id取 Resources 的 Music/<id>、Sounds/<id>；开关存档
public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    /// <summary>
    /// Sound effect ids; PlayAudio loads each one as Sounds/&lt;id&gt;.
    /// </summary>
    const int SndBtnClick = 1;
    const int SndWindowOpen = 3;
    const int SndConsumeTili = 4;
    const int SndLevelOpenLock = 5;
    const int SndAttack = 8;
    const int SndQuestDone = 9;
    const int SndComboMoreThan6 = 10;

    public float audioVolumeFactor = 1f;

    private AudioSource m_music;
    /// <summary>
    /// Set by StopMusic and cleared by ResumeMusic. While it is set, PlayMusic still swaps the clip
    /// but does not start it.
    /// </summary>
    private bool m_musicStopped;
    private Dictionary<int, AudioSource> m_sounds = new Dictionary<int, AudioSource>();

    #region 设置
    public static bool MusicEnable
    {
        get { return GameData.globalData.MusicOpenFlag == 1; }
        set { GameData.globalData.MusicOpenFlag = value ? 1 : 0; }
    }

    public static bool AudioEnable
    {
        get { return PlayerPrefs.GetInt("Setting_AudioEnable", 1) == 1; }
        set { PlayerPrefs.SetInt("Setting_AudioEnable", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static bool ShockEnable
    {
        get { return PlayerPrefs.GetInt("Setting_ShockEnable", 1) == 1; }
        set { PlayerPrefs.SetInt("Setting_ShockEnable", value ? 1 : 0); PlayerPrefs.Save(); }
    }
    #endregion

    #region 音乐
    public static void PlayMusic(int id)
    {
        AudioManager am = Instance;
        if (am.m_music == null)
        {
            am.m_music = am.gameObject.AddComponent<AudioSource>();
            am.m_music.loop = true;
        }
        Singleton<AssetMgr>.Instance.LoadSound(id.ToString(), 1, clip =>
        {
            // The clip is assigned even when music is off or stopped, so ResumeMusic can later
            // play it.
            am.m_music.clip = clip;
            if (MusicEnable && !am.m_musicStopped)
            {
                am.m_music.Play();
            }
        });
    }

    public static void StopMusic()
    {
        Instance.m_musicStopped = true;
        if (Instance.m_music != null)
        {
            Instance.m_music.Stop();
        }
    }

    public static void ResumeMusic()
    {
        Instance.m_musicStopped = false;
        if (Instance.m_music != null && Instance.m_music.clip != null && MusicEnable)
        {
            Instance.m_music.Play();
        }
    }

    // 设置中重新打开音乐
    public static void PlayMusicResume() { ResumeMusic(); }
    #endregion

    #region 音效
    public static void PlayAudio(int id)
    {
        if (!AudioEnable)
        {
            return;
        }
        AudioManager am = Instance;
        Singleton<AssetMgr>.Instance.LoadSound(id.ToString(), 2, clip =>
        {
            AudioSource source;
            // One source per id: playing the same id again restarts it from the start, while
            // different ids can overlap.
            if (!am.m_sounds.TryGetValue(id, out source))
            {
                source = am.m_sounds[id] = am.gameObject.AddComponent<AudioSource>();
            }
            source.clip = clip;
            // The volume is read on each play, so a change to audioVolumeFactor applies from the
            // next sound.
            source.volume = am.audioVolumeFactor;
            source.Play();
        });
    }

    public static void StopSoundById(int id)
    {
        AudioSource source;
        // Does nothing for an id that has never been played.
        if (Instance.m_sounds.TryGetValue(id, out source))
        {
            source.Stop();
        }
    }

    public void Clear()
    {
        // Only effect sources are destroyed; the music source stays, and PlayAudio creates new
        // sources on demand.
        foreach (AudioSource source in m_sounds.Values)
        {
            Destroy(source);
        }
        m_sounds.Clear();
    }

    public static void PlayBtnClickSnd() { PlayAudio(SndBtnClick); }
    public static void PlayWindowOpenSnd() { PlayAudio(SndWindowOpen); }
    public static void PlayConsumeTiliSnd() { PlayAudio(SndConsumeTili); }
    public static void PlayLevelOpenLockSnd() { PlayAudio(SndLevelOpenLock); }
    public static void PlayAttack() { PlayAudio(SndAttack); }
    public static void PlayQuestDone() { PlayAudio(SndQuestDone); }
    public static void PlayCombotMoreThan6() { PlayAudio(SndComboMoreThan6); }

    // 英雄语音
    public static void PlayHeroChange(int playerId)
    {
        // A random voice id from the hero's config is played like any other sound, so the sound
        // switch mutes it too.
        PlayAudio(ConfigPlayerDataMgr.Get(playerId).GetRandomAudioId());
    }
    #endregion

    public static void Vibrate()
    {
        if (ShockEnable)
        {
            Handheld.Vibrate();
        }
    }
}
