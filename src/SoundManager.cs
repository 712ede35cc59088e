using System.Collections.Generic;
using UnityEngine;
using LantaRex;

/// <summary>
/// Plays background music and effect sounds by their index in the sound table. The option tab's
/// slider values (UI_VOLUME_*) and mute switches (SOUND_OFF_*) are stored on the device as soon as
/// they change; VOLUME_* are the volumes in use, 0 while muted.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    /// <summary>Indexes the sound tab's sliders, so the order is fixed.</summary>
    public enum SOUND_TYPE
    {
        BASE,
        BGM,
        EFFECT,
        VOICE
    }

    const int EFFECT_CHANNELS = 8;

    public float VOLUME_BASE = 1f;
    public float VOLUME_BGM = 1f;
    public float VOLUME_EFFECT = 1f;
    public float VOLUME_VOICE = 1f;

    public float UI_VOLUME_BASE { get { return _uiVolume[(int)SOUND_TYPE.BASE]; } set { SetUIVolume(SOUND_TYPE.BASE, value); } }
    public float UI_VOLUME_BGM { get { return _uiVolume[(int)SOUND_TYPE.BGM]; } set { SetUIVolume(SOUND_TYPE.BGM, value); } }
    public float UI_VOLUME_EFFECT { get { return _uiVolume[(int)SOUND_TYPE.EFFECT]; } set { SetUIVolume(SOUND_TYPE.EFFECT, value); } }
    public float UI_VOLUME_VOICE { get { return _uiVolume[(int)SOUND_TYPE.VOICE]; } set { SetUIVolume(SOUND_TYPE.VOICE, value); } }

    /// <summary>1 while the channel is muted.</summary>
    public int SOUND_OFF_BASE { get { return _soundOff[(int)SOUND_TYPE.BASE]; } set { SetSoundOff(SOUND_TYPE.BASE, value); } }
    public int SOUND_OFF_BGM { get { return _soundOff[(int)SOUND_TYPE.BGM]; } set { SetSoundOff(SOUND_TYPE.BGM, value); } }
    public int SOUND_OFF_EFFECT { get { return _soundOff[(int)SOUND_TYPE.EFFECT]; } set { SetSoundOff(SOUND_TYPE.EFFECT, value); } }
    public int SOUND_OFF_VOICE { get { return _soundOff[(int)SOUND_TYPE.VOICE]; } set { SetSoundOff(SOUND_TYPE.VOICE, value); } }

    /// <summary>Set while a map loads; effect sounds are not started meanwhile.</summary>
    public bool isMuteEffectSound = false;

    /// <summary>Ambient sound objects of the current map; they follow the effect volume.</summary>
    public List<GameObject> goList_Ambience = new List<GameObject>();

    private float[] _uiVolume = { 1f, 1f, 1f, 1f };
    private int[] _soundOff = { 0, 0, 0, 0 };

    private AudioSource _bgmSource;
    private int _bgmIndex = -1;
    private List<AudioSource> _effectSources = new List<AudioSource>();
    private int _nextEffect = 0;
    private Dictionary<int, AudioClip> _clips = new Dictionary<int, AudioClip>();

    public override void Init()
    {
        DontDestroyOnLoad(this.gameObject);

        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.playOnAwake = false;
        _bgmSource.loop = true;

        LoadVolumeFromDeviec();
    }

    void SetUIVolume(SOUND_TYPE type, float value)
    {
        _uiVolume[(int)type] = value;
        PlayerPrefs.SetFloat("UI_VOLUME_" + type.ToString(), value);
    }

    void SetSoundOff(SOUND_TYPE type, int value)
    {
        _soundOff[(int)type] = value;
        PlayerPrefs.SetInt("SOUND_OFF_" + type.ToString(), value);
    }

    /// <summary>
    /// Reads the stored slider values and mute switches and sets the volumes in use from them.
    /// </summary>
    public void LoadVolumeFromDeviec()
    {
        for (int i = 0; i < _uiVolume.Length; ++i)
        {
            _uiVolume[i] = PlayerPrefs.GetFloat("UI_VOLUME_" + ((SOUND_TYPE)i).ToString(), 1f);
            _soundOff[i] = PlayerPrefs.GetInt("SOUND_OFF_" + ((SOUND_TYPE)i).ToString(), 0);
        }

        bool baseOff = SOUND_OFF_BASE == 1;
        VOLUME_BASE = baseOff ? 0f : UI_VOLUME_BASE;
        VOLUME_BGM = (baseOff || SOUND_OFF_BGM == 1) ? 0f : UI_VOLUME_BGM;
        VOLUME_EFFECT = (baseOff || SOUND_OFF_EFFECT == 1) ? 0f : UI_VOLUME_EFFECT;
        VOLUME_VOICE = (baseOff || SOUND_OFF_VOICE == 1) ? 0f : UI_VOLUME_VOICE;

        SetVolume_Type(SOUND_TYPE.BASE);
    }

    /// <summary>
    /// Applies the volume in use of one channel to what is playing on it; BASE applies all of them.
    /// </summary>
    public void SetVolume_Type(SOUND_TYPE type)
    {
        if (type == SOUND_TYPE.BASE || type == SOUND_TYPE.BGM)
        {
            _bgmSource.volume = VOLUME_BGM;
        }

        if (type == SOUND_TYPE.BASE || type == SOUND_TYPE.EFFECT)
        {
            for (int i = 0; i < _effectSources.Count; ++i)
                _effectSources[i].volume = VOLUME_EFFECT;

            goList_Ambience.RemoveAll(s => s == null);
            for (int i = 0; i < goList_Ambience.Count; ++i)
            {
                AudioSource source = goList_Ambience[i].GetComponent<AudioSource>();
                if (source != null)
                    source.volume = VOLUME_EFFECT;
            }
        }
    }

    /// <summary>Loops the music of the given index; -1 stops the music.</summary>
    public void PlaySound_BGM(int index)
    {
        if (index == -1)
        {
            _bgmSource.Stop();
            _bgmIndex = -1;
            return;
        }

        if (index == _bgmIndex && _bgmSource.isPlaying)
            return;

        AudioClip clip = GetClip(index);
        if (clip == null)
            return;

        _bgmIndex = index;
        _bgmSource.clip = clip;
        _bgmSource.volume = VOLUME_BGM;
        _bgmSource.Play();
    }

    public void RunSound(int index)
    {
        RunSound(index, transform.position);
    }

    public void RunSound(int index, Vector3 pos)
    {
        if (isMuteEffectSound)
            return;

        AudioClip clip = GetClip(index);
        if (clip == null)
            return;

        AudioSource source = GetEffectSource();
        source.transform.position = pos;
        source.clip = clip;
        source.volume = VOLUME_EFFECT;
        source.Play();
    }

    AudioSource GetEffectSource()
    {
        for (int i = 0; i < _effectSources.Count; ++i)
        {
            if (_effectSources[i].isPlaying == false)
                return _effectSources[i];
        }

        if (_effectSources.Count < EFFECT_CHANNELS)
        {
            GameObject go = new GameObject("EffectSound");
            go.transform.parent = transform;
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            _effectSources.Add(source);
            return source;
        }

        // Every channel is busy: the channels are taken over in turn.
        AudioSource reused = _effectSources[_nextEffect];
        _nextEffect = (_nextEffect + 1) % _effectSources.Count;
        return reused;
    }

    AudioClip GetClip(int index)
    {
        AudioClip clip = null;
        if (_clips.TryGetValue(index, out clip))
            return clip;

        XML_Sound_Table table = MonoSingleton<TableManager>.instance.GetTable<XML_Sound_Table>() as XML_Sound_Table;
        if (table == null)
            return null;

        XML_Sound sound = table.lagacy_sound.Find(s => s.index == index);
        if (sound == null)
            return null;

        clip = MonoSingleton<ResourceManager>.instance.LoadSound(sound.path1);
        if (clip != null)
            _clips.Add(index, clip);
        return clip;
    }
}
