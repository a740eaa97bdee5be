using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 音频管理器
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource m_audioSource;//重建唱片机
    [SerializeField]
    private AudioClip[] m_audioClips = new AudioClip[0];//添加唱片
    private Dictionary<string,AudioClip> m_audioClipsDic = new Dictionary<string, AudioClip>();
    private static AudioManager _instance;//单例模式
    public static AudioManager Instance{
        get{
            if(_instance==null){
                _instance=new GameObject("AudioManager").AddComponent<AudioManager>();//如果为空创建音频管理器
            }
            return _instance;//返回实例化audiomanger（）的值
        }
    }
    private void Awake()
    {
        // Whichever instance wakes last becomes the static reference; the one before it is destroyed.
        if (_instance != null && _instance != this)
        {
            Destroy(_instance.gameObject);
        }
        _instance = this;//指向音频管理器AudioManager
        DontDestroyOnLoad(gameObject);//切换场景保留自身
    }
    // Start is called before the first frame update
    void Start()
    {
        // Until Start the dictionary is empty, so OncePlay reports every clip as missing.
        m_audioClipsDic = new Dictionary<string, AudioClip>();//实例化字典
        for (int i = 0; i < m_audioClips.Length; i++)
        {
            // Keyed by clip name. Two clips with the same name make Add throw, and so does a null
            // array entry.
            m_audioClipsDic.Add(m_audioClips[i].name,m_audioClips[i]);//把音频片音频名称-音频片加入字典
        }
    }
    public void OncePlay(string clipName, float volume = 1f)//clipName音频名称；volume音量
    {
        // Lookup is exact and case-sensitive against the clip asset names.
        if (m_audioClipsDic.ContainsKey(clipName))//如果字典中存放了要播放的名称对应的音频片
        {
            if (m_audioSource)//唱片机不为空
            {
                // Replaces whatever the one shared source is playing, so only one clip sounds at a
                // time.
                m_audioSource.clip = m_audioClipsDic[clipName];
                m_audioSource.volume = volume;
                m_audioSource.loop = false;//播放一次
                m_audioSource.Play();//开始播放
            }
            else
            {
                Debug.Log("找不到播放器！:");
            }
           
        }
        else
        {
            Debug.Log("当前播放列表中不存在要播放的音频文件！！！");
        }


    }
}
