/*
 * Plays background music and sound effects from clips listed in the inspector. On wake each listed
 * clip gets a child template AudioSource keyed by its enum name. Playback uses clones of the
 * templates, not the templates themselves: effect clones go in a per-name effect pool and music
 * clones in a one-per-key music pool. Each clone's base volume is stored as its GameObject name,
 * and its actual volume is base × music or sound volume × master volume, all three kept in
 * PlayerPrefs. Setting a volume property rescales the affected pooled clones, and lodger
 * behaviours start looping effects that OnSceneChange later stops.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 音乐管理器，可以拥有多首背景音乐，每个音频没有大小限制，但是同一时刻内只能播放一首背景音乐
/// </summary>
public class AudioManager : SingletonSpawningMonoBehaviour<AudioManager>
{
    /// <summary>
    /// Inspector-filled groups; each entry in a group's audioSources pairs an enum name with a
    /// clip, and Awake turns each entry into a template.
    /// </summary>
    public List<AudioNameToSourceEditor> _allAudioSource = new List<AudioNameToSourceEditor>();
    /// <summary>
    /// Template sources keyed by the enum name's string, or by "Out_" plus the clip name for
    /// external clips; PlayMusic and PlayAudioEffect clone from these and never play the templates
    /// directly.
    /// </summary>
    Dictionary<string, AudioSource> _allAudioSourceDic = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Effect clones per enum name; the first clone in a list is reused for every later request,
    /// and a second one is added only if the first has been destroyed.
    /// </summary>
    Dictionary<AudioNameEnum, List<AudioSource>> _allAudioSourcePlayingPoolDic = new Dictionary<AudioNameEnum, List<AudioSource>>();
    /// <summary>
    /// One music clone per key (enum name or "Out_" key); a destroyed entry is replaced on the next
    /// PlayMusic for that key.
    /// </summary>
    Dictionary<string, AudioSource> _allMusicSourcePlayingPoolDic = new Dictionary<string, AudioSource>();//-外部背景音乐的容器

    /// <summary>
    /// Last track requested through PlayerMusicBg; it starts as Click, so a first
    /// PlayerMusicBg(Click) is ignored.
    /// </summary>
    AudioNameEnum music = AudioNameEnum.Click;
    //音乐音量
    public float PlayMusicVolume
    {
        get
        {
            // The first read stores 0.5, so a missing key and a never-changed setting both give
            // half volume.
            if(!PlayerPrefs.HasKey("MusicVolume"))
            {
                PlayerPrefs.SetFloat("MusicVolume", 0.5f);
            }
            return PlayerPrefs.GetFloat("MusicVolume");
        }
        set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
            // Rescales only clones in the music pool; effect clones keep their current volume.
            UpdateMusicVolume();
        }
    }
    // 音效的音量
    public float PlaySoundVolume
    {
        get
        {
            if (!PlayerPrefs.HasKey("SoundVolume"))
            {
                PlayerPrefs.SetFloat("SoundVolume", 0.5f);
            }
            return PlayerPrefs.GetFloat("SoundVolume");
        }
        set
        {
            PlayerPrefs.SetFloat("SoundVolume", value);
            // Rescales only the effect clones.
            UpdateSoundVolume();
        }
    }
    //整体声音的音量
    public float PlayMasterVolume
    {
        get
        {
            if (!PlayerPrefs.HasKey("MasterVolume"))
            {
                // Master defaults to full volume, unlike the other two at 0.5, so with defaults
                // music and effects play at 0.5 × base.
                PlayerPrefs.SetFloat("MasterVolume", 1f);
            }
            return PlayerPrefs.GetFloat("MasterVolume");
        }
        set
        {
            PlayerPrefs.SetFloat("MasterVolume", value);
            // Master is a factor of both music and effect volumes, so both pools are rescaled.
            UpdateMusicVolume();
            UpdateSoundVolume();

        }
    }
    protected override void Awake()
    {
        base.Awake();
        // The behaviour list must exist before any OnBehaviorAvaliable call adds to it.
        InitBehaviorAudio();
        for (int i = 0; i < _allAudioSource.Count; i++)
        {
            List<AudioNameToSource> _allAudioSource_item = _allAudioSource[i].audioSources;
            for (int j = 0; j < _allAudioSource_item.Count; j++)
            {
                // A name listed twice, in the same or another group, keeps the later clip: a new
                // template replaces the dictionary entry, the earlier template object stays as a
                // child, and an error naming the group is logged.
                if (_allAudioSourceDic.ContainsKey(_allAudioSource_item[j].name.ToString()))
                {
                    GameObject tempObj = new GameObject() { name = _allAudioSource_item[j].audioClip.name };
                    tempObj.transform.SetParent(this.transform);
                    AudioSource tempSource = tempObj.AddComponent<AudioSource>();
                    tempSource.clip = _allAudioSource_item[j].audioClip;
                    _allAudioSourceDic[_allAudioSource_item[j].name.ToString()] = tempSource;
                    DebugManager.DebugError("音效有重复:" + _allAudioSource[i].name);
                }
                else
                {
                    GameObject tempObj = new GameObject();
                    tempObj.transform.SetParent(this.transform);
                    tempObj.name = _allAudioSource_item[j].audioClip.name;
                    AudioSource tempSource = tempObj.AddComponent<AudioSource>();
                    tempSource.clip = _allAudioSource_item[j].audioClip;
                    // The key is the enum name's string form, which PlayMusic(AudioNameEnum) and
                    // PlayAudioEffect look up.
                    _allAudioSourceDic.Add(_allAudioSource_item[j].name.ToString(), tempSource);
                }
            }
        }
    }
    #region  背景音乐
    /// <summary>
    /// Starts a track with no delay and base volume 1 after stopping and deactivating every music
    /// clone and stopping every effect; asking again for the last requested track does nothing,
    /// even if it has since stopped.
    /// </summary>
    public void PlayerMusicBg(AudioNameEnum name, bool isloop = false)
    {
        if (name == music)
        {
            return;
        }
        else
        {
            music = name;
        }
        StopAllMusic(true, "");
        StopAllAudioResource();
        PlayMusic(name, isloop, 0f, 1f);
    }
    #endregion
    #region 音效
    public void PlayAudioEffectButtonEvent(object name)
    {
        // Unboxes the argument to AudioNameEnum and plays that effect once at base volume 1 with
        // no delay; an argument of an unrelated type makes the cast throw.
        PlayAudioEffect((AudioNameEnum)name, false, 0f,1f);
    }
    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="name">音效名称</param>
    /// <param name="isLoop">是否循环播放</param>
    /// <param name="delayTime">延时播放</param>
    /// <returns>播放音效的物体</returns>
    public AudioSource PlayAudioEffect(AudioNameEnum name, bool isLoop = false, float delayTime = 0f,float defaultVolume = 1f)
    {
        List<AudioSource> temp;
        AudioSource audioSource = null;
        int defaultVolumeLv = 0;//0:不变化；  -1:大量降低；  1:大量提高
        bool isDefault = false;
        // The first pooled clone is taken whether or not it is still playing, so a repeat request
        // restarts that same clone instead of layering a second sound.
        if (_allAudioSourcePlayingPoolDic.TryGetValue(name,out temp))//优先查找对象池里面可以使用的对象
        {
            for(int i = 0 ; i < temp.Count;i++)
            {
                audioSource = temp [i];
                break;
            }
        }
        AudioSource source;
        // Without a usable pooled clone, one is cloned from the template and pooled; a name with
        // no template leaves audioSource null, and the method returns null without playing
        // anything.
        if(audioSource == null && _allAudioSourceDic.TryGetValue(name.ToString(),out source))
        {
            if(source != null)
            {
                audioSource = GameObject.Instantiate(source);
                audioSource.transform.parent = this.transform; 
                if (_allAudioSourcePlayingPoolDic.ContainsKey(name))
                {
                    _allAudioSourcePlayingPoolDic[name].Add(audioSource);
                }
                else
                {
                    List<AudioSource> t = new List<AudioSource>();
                    t.Add(audioSource);
                    _allAudioSourcePlayingPoolDic.Add(name, t);
                }
            }
        }
        if (audioSource != null)
        {
            audioSource.loop = isLoop;
            // Clamps the requested base to 0–1 and stores it as the clone's name for
            // GetDefaultVolume; e.g. defaultVolume 0.8, sound 0.5 and master 1 give volume 0.4.
            SetDefaultVolume(audioSource, defaultVolume);
            audioSource.gameObject.SetActive(true);
            if (isDefault)
            {
                audioSource.volume = GetDefaultVolume(audioSource) * PlaySoundVolume * PlayMasterVolume;
            }
            else
            {
                audioSource.volume = GetDefaultVolume(audioSource) * PlaySoundVolume * PlayMasterVolume;
            }
            // A positive delay uses PlayDelayed; zero or negative plays at once.
            if (delayTime > 0)
                audioSource.PlayDelayed(delayTime);
            else
                audioSource.Play();
        }
        return audioSource;
    }
    /// <summary>
    /// Stops every pooled clone for the name without deactivating it; a name never played has no
    /// pool entry, and nothing happens.
    /// </summary>
    public void StopAudioEffect(AudioNameEnum name)
    {
        List<AudioSource> temp;
        if (_allAudioSourcePlayingPoolDic.TryGetValue(name, out temp))
        {
            foreach (AudioSource a in temp)
            {
                a.Stop();
            }
        }
    }
    #endregion
    #region 私有函数
    private void UpdateMusicVolume()
    {
        foreach (KeyValuePair<string, AudioSource> item in _allMusicSourcePlayingPoolDic)
        {
            item.Value.volume = GetDefaultVolume(item.Value) * PlayMusicVolume * PlayMasterVolume;
        }
    }
    /// <summary>
    /// Reads the base volume back from the GameObject name; float.TryParse sets result to 0 when
    /// the name is not a number, such as a fresh clone's "(Clone)" name, so callers first store the
    /// base with SetDefaultVolume.
    /// </summary>
    private float GetDefaultVolume(AudioSource soruce)
    {
        float result = 1f;
        float.TryParse(soruce.name, out result);
        return result;
    }
    /// <summary>
    /// Clamps, e.g. 1.5 becomes 1 and -0.2 becomes 0, then writes it with current-culture
    /// formatting, the same culture float.TryParse reads with.
    /// </summary>
    private void SetDefaultVolume(AudioSource soruce, float volume)
    {
        if (volume < 0f)
        {
            volume = 0f;
        }
        else if (volume > 1f)
        {
            volume = 1f;
        }
        soruce.name = volume.ToString();
    }
    private void UpdateSoundVolume()
    {
        foreach (KeyValuePair<AudioNameEnum, List<AudioSource>> item in _allAudioSourcePlayingPoolDic)
        {
            if (item.Value.Count > 0)
            {
                foreach (AudioSource a in item.Value)
                {
                    // Null or destroyed clones are skipped.
                    if (a != null)
                    {
                        a.volume = GetDefaultVolume(a) * PlaySoundVolume * PlayMasterVolume;
                    }
                }
            }
        }
    }
    #endregion
    #region 外部音乐
    /// <summary>
    /// 外部背景添加
    /// </summary>
    public void PlayOutMusic(AudioClip audioClip, bool isLoop, float delayTime, float defaultVolume = 1f)
    {
        // External clips share one key space by clip name, so a second clip with the same name
        // reuses the first clip's template.
        string outMusicKeyName = "Out_" + audioClip.name;
        // The template is created once per key; PlayMusic then clones it into the music pool like
        // any enum track.
        if (!_allAudioSourceDic.ContainsKey(outMusicKeyName))
        {
            GameObject tempObj = new GameObject();
            tempObj.transform.SetParent(this.transform);
            tempObj.name = audioClip.name;
            AudioSource tempSource = tempObj.AddComponent<AudioSource>();
            tempSource.clip = audioClip;
            _allAudioSourceDic.Add(outMusicKeyName, tempSource);
        }
        PlayMusic(outMusicKeyName, isLoop, delayTime, defaultVolume);
    }
    /// <summary>
    /// 外部进行查找的时候，使用
    /// </summary>
    /// <param name="audioClip"></param>
    /// <returns></returns>
    public bool IsOutMusicPlaying(AudioClip audioClip)
    {
        AudioSource temp = null;
        string outMusicKeyName = "Out_" + audioClip.name;
        // Only the music clone for that key is checked, so a clip never passed to PlayOutMusic
        // reports false.
        if (_allMusicSourcePlayingPoolDic.TryGetValue(outMusicKeyName, out temp))
        {
            if(temp.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
    /// <summary>
    /// 是否有音乐正在播放
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsMusicPlaying(string name)
    {
        AudioSource temp = null;
        if (_allMusicSourcePlayingPoolDic.TryGetValue(name, out temp))
        {
            if (temp.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsMusicPlaying()
    {
        // True if any music clone, enum or external, is playing; effects are not counted.
        foreach (KeyValuePair<string, AudioSource> item in _allMusicSourcePlayingPoolDic)
        {
            if (item.Value.isPlaying)
            {
                return true;
            }
        }
        return false;
    }
    public void PlayMusic(string name, bool isLoop, float delayTime, float defaultVolume = 1f)
    {
        AudioSource temp = null;
        if (_allMusicSourcePlayingPoolDic.TryGetValue(name, out temp))
        {
            // A source that is already playing is not restarted; its name is set to the new base
            // volume and its volume is recomputed from it.
            if (temp.isPlaying)
            {
                temp.loop = isLoop;
                SetDefaultVolume(temp, defaultVolume);

                float defaultVolumeTemp = GetDefaultVolume(temp);
                float musicVolume = PlayMusicVolume;
                float playMasterVolume = PlayMasterVolume;
                temp.volume = defaultVolumeTemp * musicVolume * playMasterVolume;
                return;
            }
        }
        AudioSource pooled;
        // Reached when there is no pool entry or its clone was destroyed, since Unity treats a
        // destroyed object as null; a stopped but living clone skips this and is replayed as is.
        if (temp == null && _allAudioSourceDic.TryGetValue(name, out pooled))
        {
            if (pooled != null)
            {
                temp = GameObject.Instantiate(pooled);
                temp.transform.parent = this.transform;
                //运行中的优先级最高，
                if (_allMusicSourcePlayingPoolDic.ContainsKey(name))
                {
                    _allMusicSourcePlayingPoolDic[name] = temp;
                }
                else
                {
                    _allMusicSourcePlayingPoolDic.Add(name, temp);
                }
            }
        }
        if (temp != null)
        {
            // The volume is base × music × master, e.g. base 1, music 0.5 and master 0.8 give 0.4;
            // the object is reactivated because StopAllMusic(true) deactivates it.
            temp.loop = isLoop;
            SetDefaultVolume(temp, defaultVolume);
            float defaultVolumeTemp = GetDefaultVolume(temp);
            float musicVolume = PlayMusicVolume;
            float playMasterVolume = PlayMasterVolume;
            float volume = defaultVolumeTemp * musicVolume * playMasterVolume;
            temp.volume = volume;
            temp.gameObject.SetActive(true);
            if (delayTime > 0)
                temp.PlayDelayed(delayTime);
            else
                temp.Play();
        }
    }
    public void PlayMusic(AudioNameEnum name, bool isLoop, float delayTime, float defaultVolume = 1f)
    {
        // Looks the track up by the enum's name string, the same keys Awake builds.
        PlayMusic(name.ToString(), isLoop, delayTime, defaultVolume);
    }

    /// <summary>
    /// 停止所有正在播放的背景音乐
    /// </summary>
    /// <param name="withOut">除了字段中的内容，防止该内容（本来不想停止播放）会被停止播放</param>
    public void StopAllMusic(bool immediate = false, string withOut = "")
    {
        foreach (KeyValuePair<string, AudioSource> item in _allMusicSourcePlayingPoolDic)
        {
            // An empty withOut excludes nothing; otherwise only the key equal to it is skipped.
            if (withOut != "" && item.Key == withOut) continue;
            // With immediate false the loop changes nothing, and the music keeps playing.
            if (immediate)
            {
                item.Value.gameObject.SetActive(false);
                item.Value.Stop();
            }
        }
    }
    /// <summary>
    /// 把对象池中指定的音乐停止
    /// </summary>
    /// <param name="name"></param>
    /// <param name="immediate"></param>
    public void StopMusic(string name, bool immediate = false)
    {
        foreach (KeyValuePair<string, AudioSource> item in _allMusicSourcePlayingPoolDic)
        {
            // Only the matching key is touched, and only when immediate is true; the clone stays
            // active.
            if (item.Key != name) continue;
            if (immediate)
            {
                item.Value.Stop();
            }
        }
    }
    /// <summary>
    /// 停止所有正在播放的音效
    /// </summary>
    public void StopAllAudioResource()
    {
        // Stops effect clones without deactivating them; the pool entries stay for reuse.
        foreach (KeyValuePair<AudioNameEnum, List<AudioSource>> item in _allAudioSourcePlayingPoolDic)
        {
            if (item.Value.Count > 0)
            {
                foreach (AudioSource a in item.Value)
                {
                    if (a != null)
                    {
                        a.Stop();
                    }
                }
            }
        }
    }
    public void PlayBGM()
    {
        // A stored index of 0–2 picks one of three day tracks, and the first call stores 0; any
        // other stored value plays nothing.
        if (!PlayerPrefs.HasKey("BGM"))
        {
            PlayerPrefs.SetInt("BGM",0);
        }
        int seed = PlayerPrefs.GetInt("BGM");
        switch (seed)
        {
            case 0:
                PlayerMusicBg(AudioNameEnum.BGM_Day_1, true);
                break;
            case 1:
                PlayerMusicBg(AudioNameEnum.BGM_Day_2, true);
                break;
            case 2:
                PlayerMusicBg(AudioNameEnum.BGM_Day_3, true);
                break;
            default:
                break;
        }
    }

    public void ChangeBGM()
    {
        // GetInt gives 0 when the key is missing. Indices 0 and 1 swap, and any other value,
        // including 2, resets to 0, so ChangeBGM itself never selects the third track.
        int seed = PlayerPrefs.GetInt("BGM");
        if (seed == 0)
        {
            PlayerPrefs.SetInt("BGM", 1);
        }
        else if(seed == 1)
        {
            PlayerPrefs.SetInt("BGM", 0);
        }
        else
        {
            PlayerPrefs.SetInt("BGM", 0);
        }
        PlayBGM();
    }

    #region 环境音效
    /// <summary>
    /// Effects started by lodger behaviours, recorded for OnSceneChange to stop; a name can appear
    /// more than once.
    /// </summary>
    protected List<AudioNameEnum> _activedBehaviorAudio;
    protected void InitBehaviorAudio()
    {
        _activedBehaviorAudio = new List<AudioNameEnum>();
    }
    /// <summary>
    /// 住户动作生效时
    /// </summary>
    /// <param name="agent"></param>
    public void OnBehaviorAvaliable(AgentData agent)
    {
        // During wedding time no behaviour sound starts.
        if (GameManager.Instance.game.Apartment.IsWeddingTime())
        {
            return;
        }

        // Only lodgers make sounds here; other agent types are ignored.
        if (agent.agentType == AgentData.AgentType.Lodger)
        {
            var _agent = agent as AgentLodgerData;
            // Behaviour ids from two enums are compared as ints. Each matched case starts a
            // looping effect at base volume 1 and records it, and unmatched ids start nothing.
            switch (_agent._behavior)
            {
                case (int)EnumLodger_GoApartmentBehaviorId.Dog:
                    PlayAudioEffect(AudioNameEnum.Voice_Dog, true, 0,1);
                    _activedBehaviorAudio.Add(AudioNameEnum.Voice_Dog);
                    break;
                case (int)EnumLodger_ApartmentBehaviorId.Barbecue:
                    PlayAudioEffect(AudioNameEnum.Voice_Barbecue, true, 0, 1);
                    _activedBehaviorAudio.Add(AudioNameEnum.Voice_Barbecue);
                    break;
                case (int)EnumLodger_GoApartmentBehaviorId.Shower:
                    // Showering uses the bathtub sound when the lodger's required room is a bath
                    // hall.
                    if (_agent.LodgerConfig.room_require == (int)RoomConfigTable.RoomType.BathHall)
                    {
                        PlayAudioEffect(AudioNameEnum.Voice_Bathtub, true, 0, 1);
                        _activedBehaviorAudio.Add(AudioNameEnum.Voice_Bathtub);
                    }
                    else
                    {
                        PlayAudioEffect(AudioNameEnum.Voice_Shower, true, 0, 1);
                        _activedBehaviorAudio.Add(AudioNameEnum.Voice_Shower);
                    }
                    break;
                case (int)EnumLodger_ApartmentBehaviorId.Snore:
                    // Only male lodgers snore audibly. Template id parity picks the variant: 4
                    // gives Snore_1 and 7 gives Snore_2.
                    if (_agent.LodgerConfig.sex == EnumLodger_Sex.Male)
                    {
                        if (agent.templateID % 2 == 0)
                        {
                            PlayAudioEffect(AudioNameEnum.Voice_Snore_1, true, 0, 1);
                            _activedBehaviorAudio.Add(AudioNameEnum.Voice_Snore_1);
                        }
                        else
                        {
                            PlayAudioEffect(AudioNameEnum.Voice_Snore_2, true, 0, 1);
                            _activedBehaviorAudio.Add(AudioNameEnum.Voice_Snore_2);
                        }
                    }
                    break;
                case (int)EnumLodger_ApartmentBehaviorId.TeethGrinding:
                    PlayAudioEffect(AudioNameEnum.Voice_Teeth, true, 0, 1);
                    _activedBehaviorAudio.Add(AudioNameEnum.Voice_Teeth);
                    break;
            }
        }
    }
    /// <summary>
    /// 场景切换时
    /// </summary>
    public void OnSceneChange()
    {
        // Each recorded name stops all pooled clones of that name, including the same effect
        // started in any other way.
        foreach (var _behaviorAudio in _activedBehaviorAudio)
        {
            StopAudioEffect(_behaviorAudio);
        }
        _activedBehaviorAudio.Clear();
    }
    #endregion
}
