/*
 * Plays one-shot sound effects through a single AudioSource: Awake publishes the component as the
 * static instance, and each static PlaySound method passes a fixed clip name to Play.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects once each, from Resources "Sounds/".
/// </summary>
public class SoundsManager : MonoBehaviour
{
    public static SoundsManager instance;

    //音效的声源，声音设置的滑条调节它
    public AudioSource audiosource;

    void Awake()
    {
        instance = this;
    }

    public static void PlaySound_OpenTool()
    {
        Play("OpenTool");
    }

    public static void PLaySound_Bubble()
    {
        Play("Bubble");
    }

    public static void PlaySound_UseTool()
    {
        Play("UseTool");
    }

    public static void PlaySound_Pick()
    {
        Play("Pick");
    }

    public static void PlaySound_Key()
    {
        Play("Key");
    }

    public static void PlaySound_OpenDoor()
    {
        Play("OpenDoor");
    }

    public static void PlaySound_PutOrDoor()
    {
        Play("PutOrDoor");
    }

    public static void PlaySound_Back()
    {
        Play("Back");
    }

    static void Play(string clip)
    {
        // Needs Awake to have run first, or instance is null; the clip is loaded from Resources by
        // name on every call.
        instance.audiosource.PlayOneShot(Resources.Load<AudioClip>("Sounds/" + clip));
    }
}
