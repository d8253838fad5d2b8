/*
 * Binds a Slider to the volume of one SoundsManager AudioSource, chosen by game1BG0. The source is
 * picked 0.5 seconds after Start, and ChangeVolume relies on it having been set.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeSet : MonoBehaviour
{
    private Slider slider;
    private AudioSource audiosource;

    public int game1BG0;

    private void Start()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(ChangeVolume);
        
        Invoke("SetsAudiosource", 0.5f);
    }

    private void ChangeVolume(float value)
    {
        audiosource.volume = value;
    }

    private void SetsAudiosource()
    {
        // 0 takes SoundsManager's audiosource field; any other value takes the AudioSource
        // component on that object.
        if (game1BG0 == 0)// 声音设置的
        {
            audiosource = SoundsManager.instance.audiosource;
        }
        else //电子宠物的游戏
        {
            audiosource = SoundsManager.instance.GetComponent<AudioSource>();
        }
    }
}
