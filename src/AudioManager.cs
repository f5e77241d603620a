/*
 * Plays a one-shot effect by clip name; when no clip matches, Array.Find gives null and
 * PlayOneShot receives that null.
 */
using UnityEngine;

public class AudioManager : UnitySingleton<AudioManager>
{
    public AudioSource Effect_source;
    public AudioClip[] EffectClips;

    public void PlayEffectMusic(string name)
    {
        Effect_source.PlayOneShot(System.Array.Find(EffectClips, clip => clip.name == name));
    }
}
