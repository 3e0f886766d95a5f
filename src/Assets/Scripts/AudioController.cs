/*
 * Plays sound effects for game events as one-shots through a single AudioSource, loading each clip
 * by name from Resources on every call.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public static AudioController Instance;
    public AudioSource audioSource;

    public void PlayMove()
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("move2"));
    }
    public void PlayCapture()
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("capture3"));
    }
    public void PlayRoll()
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("roll"));
    }
    public void PlayWin()
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("win"));
    }
    public void PlayTeleport()
    {
        audioSource.PlayOneShot(Resources.Load<AudioClip>("gatetrvl"));
    }

    public void Start()
    {
        // Instance stays null until Start runs, so calls made from Awake elsewhere cannot reach
        // it.
        Instance = this;
    }
}
