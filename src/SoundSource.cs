/*
 * Holds the shared sound clips, registers itself in Vars.soundSource and persists across scenes.
 */
using UnityEngine;

public class SoundSource : MonoBehaviour
{

  public AudioClip snd_btn;
  public AudioClip snd_select;
  public AudioClip snd_wrong;
  public AudioClip snd_clear;

  void Awake()
  {
    Vars.soundSource = GetComponent<SoundSource>();
    DontDestroyOnLoad(this.gameObject);
  }

  public AudioClip getSnd(string name)
  {
    // A name that matches none of the checks below returns snd_btn.
    AudioClip _out = snd_btn;

    if (name == "snd_btn")
    {
      _out = snd_btn;
    }

    if (name == "snd_select")
    {
      _out = snd_select;
    }

    if (name == "snd_wrong")
    {
      _out = snd_wrong;
    }

    if (name == "snd_clear")
    {
      _out = snd_clear;
    }

    return _out;
  }
}
