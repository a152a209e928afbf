using UnityEngine;

/// <summary>
/// Plays the game's clips while sound is on (Vars.snd 0); StageManager.setSnd turns it off and on.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
  AudioSource source;

  public void Play(AudioClip clip, float volume)
  {
    if (Vars.snd != 0)
      return;

    if (source == null)
    {
      source = gameObject.AddComponent<AudioSource>();
    }
    source.PlayOneShot(clip, volume);
  }
}
