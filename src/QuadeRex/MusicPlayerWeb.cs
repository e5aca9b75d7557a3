using System;
using UnityEngine;

namespace QuadeRex
{
	/// <summary>
	/// Background music player. Nothing is streamed here: playing and stopping are printed, as
	/// UIManager prints sounds. Music starts when the player's music setting is on, and follows the
	/// AudioManager music hooks and the settings toggle. Sound-effect clips (the PlaySoundEffect hook)
	/// play through UIManager by their name, so the sound setting silences them.
	/// </summary>
	public class MusicPlayerWeb : MonoBehaviour
	{
		public static MusicPlayerWeb Instance;

		void Awake()
		{
			Instance = this;
		}

		void OnEnable()
		{
			AudioManager.PlayMusic += OnPlayMusicHook;
			AudioManager.StopMusic += StopMusic;
			AudioManager.PlaySoundEffect += PlaySoundEffect;
		}

		void OnDisable()
		{
			AudioManager.PlayMusic -= OnPlayMusicHook;
			AudioManager.StopMusic -= StopMusic;
			AudioManager.PlaySoundEffect -= PlaySoundEffect;
		}

		void Start()
		{
			if (PlayerManager.Instance.IsMusicOn)
			{
				PlayMusic();
			}
		}

		void OnPlayMusicHook(AudioClip clip)
		{
			if (PlayerManager.Instance.IsMusicOn)
			{
				PlayMusic();
			}
		}

		void PlaySoundEffect(AudioClip clip)
		{
			DoozyUI.UIManager.PlaySound(clip.name);
		}

		public void PlayMusic()
		{
			Console.WriteLine("[music] play");
		}

		public void StopMusic()
		{
			Console.WriteLine("[music] stop");
		}
	}
}
