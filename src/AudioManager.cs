/*
 * Static delegate hooks for music and sound effects. Callers invoke them, and whichever component
 * subscribes does the actual playing.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static Action<AudioClip> PlayMusic, PlaySoundEffect;
    public static Action<string> PlaySoundEffectByName;
    public static Action StopMusic;
    public static Action<bool> SetMusicActive;
    public static Action<bool> SetSoundEffectsActive;
}
