/*
 * Plays background music on AudioSource slot 0 and the button sound on slot 1. A music start plays
 * an intro clip once and then switches to a second clip that loops. initBackGroundMusic stops slot
 * 0 and turns looping off so a later start begins again from the intro.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public float Volume; // 声音大小
    public AudioSource[] audioPlayer; //播放组件
    public AudioClip[] audioResource; // 音频资源

    // 初始化背景音乐
    public void initBackGroundMusic()
    {
        audioPlayer[0].Stop(); // 停止播放背景音乐
        audioPlayer[0].loop = false; // 关闭单曲循环
    }

    // 游戏背景音乐
    public void playBackGroundMusic()
    {
        audioPlayer[0].clip = audioResource[0]; // 设置音频资源
        audioPlayer[0].Play(); // 播放背景音乐
        // Invoke finds the method by its name string, so waitFunction must keep that exact name
        // for the switch to the looping clip to happen once the intro's length has passed.
        Invoke("waitFunction", audioResource[0].length); // 在音频长度之后开始单曲循环播放
    }
    private void waitFunction()
    {
        audioPlayer[0].clip = audioResource[1]; // 设置音频资源
        audioPlayer[0].loop = true; // 开启单曲循环
        audioPlayer[0].Play(); // 播放背景音乐
    }

    // 按键音效
    public void palyButtonAudio()
    {
        audioPlayer[1].Play(); // 播放按键音效
    }
}
