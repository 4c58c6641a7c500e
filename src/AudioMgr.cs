/*
 * Plays audio clips by path on AudioSource components pooled on the manager's own GameObject. Play
 * loads a clip once through the Resource loader, caches it by path, takes a free source or adds a
 * new one, wraps it in an AudioData and files that under the clip. A non-looping AudioData
 * schedules a TimeMgr task for the clip's length, and when that task ends it returns the source to
 * the pool. Looping ones keep their source until Stop or StopAll. Pauce, Resume and Stop find the
 * clip by path and act on every AudioData filed under it, and PauceAll also blocks new Play calls
 * until ResumeAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioMgr : Singleton<AudioMgr>
{
    /// <summary>
    /// Sources ready for reuse. No code here destroys a source, so the pool only grows, up to the
    /// largest number of sounds that played at once.
    /// </summary>
    private Queue<AudioSource> m_FreeAudioSources = new Queue<AudioSource>();

    /// <summary>
    /// Active playbacks per clip. A list can be left empty, and the keys are only cleared in
    /// OnDestroy.
    /// </summary>
    private Dictionary<AudioClip, List<AudioData>> m_AudioToAudioDatas = new Dictionary<AudioClip, List<AudioData>>();

    /// <summary>
    /// Clip cache keyed by the path passed to Play. Pauce, Resume and Stop can only find clips that
    /// went through it.
    /// </summary>
    private Dictionary<string, AudioClip> m_NameToAudioClip = new Dictionary<string, AudioClip>();

    private AudioListener m_listener;

    private void Start()
    {
        // Keeps the manager, its pooled sources and its caches alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    protected override void OnDestroy()
    {
        m_FreeAudioSources.Clear();
        m_AudioToAudioDatas.Clear();
        m_NameToAudioClip.Clear();
        base.OnDestroy();
    }

    public AudioSource GetFreeAudioSource()
    {
        if (m_FreeAudioSources.Count == 0)
        {
            // With no free source, a new AudioSource is added to this GameObject. For example,
            // three overlapping sounds on an empty pool add three components.
            return gameObject.AddComponent<AudioSource>();
        }
        return m_FreeAudioSources.Dequeue();
    }

    public void DisposeAudioSource(AudioData audioData)
    {
        // The Contains check stops a source from being queued twice if the same AudioData is
        // disposed again. The list removal is skipped along with it.
        if (!m_FreeAudioSources.Contains(audioData.AudioSource))
        {
            m_FreeAudioSources.Enqueue(audioData.AudioSource);
            if (m_AudioToAudioDatas.ContainsKey(audioData.Clip))
            {
                m_AudioToAudioDatas[audioData.Clip].Remove(audioData);
            }
        }
    }

    private void Play(AudioClip ac, bool loop = false, float volume = 1f, Action callBack = null)
    {
        AudioData audioData = new AudioData(GetFreeAudioSource(), ac, loop, volume, callBack);
        audioData.Play();
        // The list is created on the first play of a clip, and later plays of the same clip share
        // it.
        if (m_AudioToAudioDatas.ContainsKey(ac))
        {
            m_AudioToAudioDatas[ac].Add(audioData);
        }
        else
        {
            List<AudioData> value = new List<AudioData>();
            value.Add(audioData);
            m_AudioToAudioDatas.Add(ac, value);
        }
    }

    public void Play(string path, bool loop = false, float volume = 1, Action callBack = null)
    {
        // While PauceAll is in effect, requests are dropped, not queued for later.
        if (pauceAll) return;
        AudioClip clip = null;
        if (m_NameToAudioClip.ContainsKey(path))
        {
            clip = m_NameToAudioClip[path];
        }
        else
        {
            clip = ResourceMgr.GetManager(LoadType.Resource).Load<AudioClip>(path, AssetType.AudioClip);
            // Clips are cached by path after the first load; a clip that fails to load is not
            // played nor cached.
            if (clip == null) return;
            m_NameToAudioClip.Add(path, clip);
        }
        Play(clip, loop, volume, callBack);
    }

    public void Pauce(string path)
    {
        if (m_NameToAudioClip.ContainsKey(path))
        {
            AudioClip audioClip = m_NameToAudioClip[path];
            if (m_AudioToAudioDatas.ContainsKey(audioClip))
            {
                // Pausing leaves every entry in place, so a forward walk with a cached count stays
                // in range.
                int count = m_AudioToAudioDatas[audioClip].Count;
                for (int i = 0; i < count; i++)
                {
                    m_AudioToAudioDatas[audioClip][i].Pauce();
                }
            }
            else
            {
                Tools.Debug(GlobalEnum.DebugColor.Yellow, "当前音频没有正在播放的组件 ：" + path);
            }
        }
        else
        {
            Tools.Debug(GlobalEnum.DebugColor.Yellow, "找不到相关音频 ：" + path);
        }
    }
    
    public void Resume(string path)
    {
        if (m_NameToAudioClip.ContainsKey(path))
        {
            AudioClip audioClip = m_NameToAudioClip[path];
            if (m_AudioToAudioDatas.ContainsKey(audioClip))
            {
                int count = m_AudioToAudioDatas[audioClip].Count;
                for (int i = 0; i < count; i++)
                {
                    m_AudioToAudioDatas[audioClip][i].Resume();
                }
            }
            else
            {
                Tools.Debug(GlobalEnum.DebugColor.Yellow, "当前音频没有正在播放的组件 ：" + path);
            }
        }
        else
        {
            Tools.Debug(GlobalEnum.DebugColor.Yellow, "找不到相关音频 ：" + path);
        }
    }

    public void Stop(string path)
    {
        if (m_NameToAudioClip.ContainsKey(path))
        {
            AudioClip audioClip = m_NameToAudioClip[path];
            if (m_AudioToAudioDatas.ContainsKey(audioClip))
            {
                // Walks backwards because DisposeAudioSource removes each entry from the clip's list.
                int count = m_AudioToAudioDatas[audioClip].Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    // Stop runs first, so the timer task is removed before the source goes back to
                    // the pool.
                    m_AudioToAudioDatas[audioClip][i].Stop();
                    DisposeAudioSource(m_AudioToAudioDatas[audioClip][i]);
                }
            }
            else
            {
                Tools.Debug(GlobalEnum.DebugColor.Yellow, "当前音频没有正在播放的组件 ：" + path);
            }
        }
        else
        {
            Tools.Debug(GlobalEnum.DebugColor.Yellow, "找不到相关音频 ：" + path);
        }
    }

    public void StopAll()
    {
        // Only the lists change during the walk, never the dictionary, so the enumerator stays
        // valid.
        Dictionary<AudioClip, List<AudioData>>.Enumerator enumerator = m_AudioToAudioDatas.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<AudioData> datas = enumerator.Current.Value;
            for (int i = datas.Count - 1; i >= 0; i--)
            {
                datas[i].Stop();
                // Returns the source to the free queue and removes the entry from the list.
                DisposeAudioSource(datas[i]);
            }
        }
    }

    public void PauceAll()
    {
        Dictionary<AudioClip, List<AudioData>>.Enumerator enumerator = m_AudioToAudioDatas.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<AudioData> datas = enumerator.Current.Value;
            for (int i = datas.Count - 1; i >= 0; i--)
            {
                datas[i].Pauce();
            }
        }
        // Stays set until ResumeAll. Pauce and Resume by path do not touch it.
        pauceAll = true;
    }

    public void ResumeAll()
    {
        pauceAll = false;
        Dictionary<AudioClip, List<AudioData>>.Enumerator enumerator = m_AudioToAudioDatas.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<AudioData> datas = enumerator.Current.Value;
            for (int i = datas.Count - 1; i >= 0; i--)
            {
                datas[i].Resume();
            }
        }
    }

    private bool pauceAll = false;
}

/// <summary>
/// One playback of one clip on one pooled source. For a non-looping clip, Play, Pauce, Resume and
/// Stop are mirrored onto a TimeMgr task that ends after clip.length seconds.
/// </summary>
public class AudioData
{
    private Action callBack;

    private AudioClip clip;

    private AudioSource audioSource;

    private bool loop;

    private float volume;

    /// <summary>
    /// True only while a non-looping playback's end task is paused.
    /// </summary>
    private bool pauce = false;

    public AudioClip Clip
    {
        get
        {
            return clip;
        }
    }

    public AudioSource AudioSource
    {
        get
        {
            return audioSource;
        }
    }

    public bool Loop
    {
        get
        {
            return loop;
        }
    }

    /// <summary>
    /// Starts true, and is false only while a non-looping playback has a pending end task. Looping
    /// playbacks never change it.
    /// </summary>
    private bool stop = true;

    private float Volume
    {
        get
        {
            return volume;
        }
    }

    public AudioData(AudioSource audioSource, AudioClip clip, bool loop, float volume, Action callBack)
    {
        this.audioSource = audioSource;
        this.clip = clip;
        this.loop = loop;
        this.volume = volume;
        this.callBack = callBack;
    }

    private void FinishCallBack()
    {
        // The caller's callback runs before the source is released.
        Tools.Notify(callBack); 
        PlayEnd();
    }

    private void PlayEnd()
    {
        // Resets both flags. DisposeAudioSource then queues the source and drops this entry from
        // its clip's list.
        stop = true;
        pauce = false;
        AudioMgr.Instance.DisposeAudioSource(this);
    }

    public void Play()
    {
        audioSource.clip = clip;
        // Cleared so that a pooled source does not start by itself when its object is re-enabled.
        audioSource.playOnAwake = false;
        audioSource.loop = loop;
        audioSource.volume = volume;
        audioSource.Play();
        if (!loop)
        {
            // The stop guard allows only one end task at a time. Calling Play again while the task
            // is pending restarts the sound but not the timer.
            if (stop)
            {
                // This choice has to match the method that Pauce, Resume and Stop pass to TimeMgr,
                // and they choose with the same callBack test.
                if (callBack != null)
                {
                    TimeMgr.Instance.AddTask(clip.length, false, FinishCallBack);
                }
                else
                {
                    TimeMgr.Instance.AddTask(clip.length, false, PlayEnd);
                }
                stop = false;
            }
        }
    }

    public void Pauce()
    {
        audioSource.Pause();
        if (!loop)
        {
            // A second pause leaves the task alone. A finished or stopped playback has no task to
            // pause.
            if (!pauce && !stop)
            {
                if (callBack != null)
                {
                    TimeMgr.Instance.PauseTask(FinishCallBack);
                }
                else
                {
                    TimeMgr.Instance.PauseTask(PlayEnd);
                }
                pauce = true;
            }
        }
    }

    public void Resume()
    {
        audioSource.UnPause();
        if (!loop)
        {
            // Only a task that Pauce paused is resumed.
            if (pauce && !stop)
            {
                if (callBack != null)
                {
                    TimeMgr.Instance.ResumeTask(FinishCallBack);
                }
                else
                {
                    TimeMgr.Instance.ResumeTask(PlayEnd);
                }
                pauce = false;
            }
        }
    }

    public void Stop()
    {
        // For a looping clip this only stops the source. The caller still has to dispose it, as
        // AudioMgr.Stop does.
        audioSource.Stop();
        if (!loop)
        {
            if (!stop)
            {
                if (callBack != null)
                {
                    TimeMgr.Instance.RemoveTask(FinishCallBack);
                }
                else
                {
                    TimeMgr.Instance.RemoveTask(PlayEnd);
                }
                stop = true;
            }
        }
    }
}
