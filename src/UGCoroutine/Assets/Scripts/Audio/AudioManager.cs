/*
 * Singleton audio component. The AudioSource found in Awake plays background music. One
 * AudioSource added in Start plays 2D effects, with clips loaded by path cached after first use.
 * 3D effects play on AudioSources taken from a pool, and each is handed back to the pool once it
 * stops playing. A static on/off switch silences both music and effects and is saved through
 * ChartManager as "audio_set".
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;
[LuaCallCSharp]
public class AudioManager :MonoBehaviour
{
    /// <summary>
    /// Static, so the choice survives this component being destroyed; Start reapplies it.
    /// </summary>
    public static bool audioStauts = true;
    public AudioSource asource;
    public int MaxSourceCount;
    public int MinSourceCount;

    /// <summary>
    /// 音效池源
    /// </summary>
    HObjectPool<AudioSource> pool;

    /// <summary>
    /// 背景声音设置
    /// </summary>
    private float bgmVolume = 1;

    /// <summary>
    /// 音效音量设置
    /// </summary>
    private float seVolume = 1;

    /// <summary>
    /// 音乐音效缓存
    /// </summary>
    private Dictionary<string, AudioClip> audioCache = new Dictionary<string, AudioClip>();

    /// <summary>
    /// 单例
    /// </summary>
    public static AudioManager Instance;


    /// <summary>
    /// 音源初始化
    /// </summary>
    void Awake()
    {
        asource = GetComponent<AudioSource>();
        Instance = this;
    }

    public void SetAudioStatus(bool status)
    {
        // Saved as "True" or "False", the default bool text.
        audioStauts = status;
        if (!status)
        {
            AudioClose();
        }
        else
        {
            AudioOpen();
        }
        ChartManager.Instance.PutAndSaveSetingValue("audio_set", status + string.Empty);
        Debug.Log(status);
    }

    public void AudioClose()
    {
        asource.volume = 0;
        seVolume = 0;
    }

    public void AudioOpen()
    {
        // Music returns to bgmVolume, but effect volume is reset to 1 rather than to a stored
        // value.
        asource.volume = bgmVolume;
        seVolume = 1;
    }

    private AudioSource soundEffectSource;
    void Start()
    {
        soundEffectSource = gameObject.AddComponent<AudioSource>();
        // The pool must exist before any 3D effect plays, since PlayAudioClip(clip, pos) uses it
        // directly.
        pool = BerryObjectPool.CreateObjectPool<AudioSource>("mypool") as HObjectPool<AudioSource>;
        pool.SetOnRecycleEvent(OnRecely);
        pool.SetOnGetEvent(OnGet);
        SetAudioStatus(audioStauts);
    }

    private void  OnRecely(AudioSource source)
    {
        source.gameObject.SetActive(false);
    }

    private void OnGet(AudioSource source)
    {
        source.gameObject.SetActive(true);
    }

    /// <summary>
    /// 初始化音频播放对象池
    /// </summary>
    private void InitAudioSource()
    {
         
    }

    /// <summary>
    /// 播放一个音效
    /// </summary>
    /// <param name="clip"></param>
    public void PlayAudioClip(AudioClip clip)
    {
        // seVolume is 0 while audio is off, so effects stay silent without being skipped.
        soundEffectSource.PlayOneShot(clip, seVolume);
    }

    /// <summary>
    /// 播放一个音效
    /// </summary>
    /// <param name="clipPath"></param>
    public void PlayAudioClip(string clipPath)
    {
        if (audioCache.ContainsKey(clipPath))
        {
            PlayAudioClip(audioCache[clipPath]);
        }
        else
        {
            AudioClip clip = AssetManager.Instance.LoadAudioClip(clipPath);
            PlayAudioClip(clip);
            // The clip is cached only after its first play, so later calls with the same path skip
            // AssetManager.
            audioCache.Add(clipPath, clip);
        }
    }

    /// <summary>
    /// 播放一个3d音效
    /// </summary>
    /// <param name="clip"></param>
    public void PlayAudioClip(AudioClip clip, Vector3 audioPos)
    {
        AudioSource source = null;
        if (pool.HasNext())
        {
            source = pool.GetObject();
        }
        else
        {
            // When the pool is empty, a new GameObject is made; it also goes to the pool
            // afterwards.
            GameObject obj = new GameObject("AudioSource");
            source = obj.AddComponent<AudioSource>();
        }

        source.gameObject.transform.position = audioPos;
        source.PlayOneShot(clip, seVolume);
        source.dopplerLevel = 0;
        source.minDistance = 1;
        source.maxDistance = 1.7f;
        // spatialBlend 1 makes the sound fully 3D, and the minDistance/maxDistance of 1 to 1.7
        // bound its falloff.
        source.spatialBlend = 1;

        RecycleAudio(source);
    }

    /// <summary>
    /// 将AudioSource回归对象池
    /// </summary>
    /// <param name="source"></param>
    private void RecycleAudio(AudioSource source)
    {
        // Runs as a coroutine on this component, with a condition on source.isPlaying and a
        // callback that returns the source to the pool.
        StartCoroutine(HTimer.InTiming(() => { }, () => source.isPlaying, () => pool.RecycleObject(source)));
    }

    void Update()
    {
    }

    void OnDestroy()
    {
        pool.ClearPool();
    }
}
