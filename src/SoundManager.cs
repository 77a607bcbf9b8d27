/*
 * Plays background music and interface effects through two child AudioSources named "bgm" and
 * "fx", which Start looks up. The soundOn flag in DataManager decides whether music starts, and
 * the toggle and ad methods flip the flag or set the global AudioListener volume to match.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager _instance = null;
    public static SoundManager Instance
    {
        get
        {
            // Finds the scene instance on first access and caches it.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;
            }

            return _instance;
        }
    }

    private AudioSource bgm;
    private AudioSource fx;

    public AudioClip[] bgmClipList;
    public AudioClip[] fxClipList;

    private void Start()
    {
        bgm = transform.Find("bgm").GetComponent<AudioSource>();
        fx = transform.Find("fx").GetComponent<AudioSource>();
        if (DataManager.Instance.soundOn)
        {
            PlayBGMRandomStart();
        }
    }
    public void PlayBGMRandomStart()
    {
        bgm.clip = bgmClipList[Random.Range(0, bgmClipList.Length)];
        // Starts at a random point in the chosen clip rather than at its beginning.
        bgm.time = Random.Range(0, bgm.clip.length);
        bgm.Play();
    }

    public void PlayBGM()
    {
        // Looks the source up again so this works even before Start has run.
        bgm = transform.Find("bgm").GetComponent<AudioSource>();
        bgm.clip = bgmClipList[Random.Range(0, bgmClipList.Length)];
        bgm.time = 0;
        bgm.Play();
    }
    public void StopBGM()
    {
        bgm.Stop();
    }
    public void SoundOnAndOff()
    {
        DataManager.Instance.soundOn = !DataManager.Instance.soundOn;
        if (DataManager.Instance.soundOn)
        {
            PlayBGM();
        }
        else
        {
            StopBGM();
        }
    }
    public void MuteOnAndOff()
    {
        // Mutes first; the branch below sets the final volume from the new flag.
        AudioListener.volume = 0;
        DataManager.Instance.soundOn = !DataManager.Instance.soundOn;
        if (DataManager.Instance.soundOn)
        {
            AudioListener.volume = 1;
            PlayBGM();
        }
        else
        {
            AudioListener.volume = 0;
            StopBGM();
        }
    }
    public void SoundOffForAds()
    {
        AudioListener.volume = 0;
        StopBGM();
    }
    public void SoundOnForAds()
    {
        // Keeps audio muted after an ad when the player had turned sound off.
        if (!DataManager.Instance.soundOn)
        {
            return;
        }
        AudioListener.volume = 1;
        PlayBGM();
    }
    public void PlayFX(eSound _sound)
    {
        // Only click is mapped, to the first effect clip; any other value plays nothing.
        switch (_sound)
        {
            case eSound.click:
                fx.PlayOneShot(fxClipList[0]);
                break;
        }
    }
}
