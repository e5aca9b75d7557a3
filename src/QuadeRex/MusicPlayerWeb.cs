using System;
using UnityEngine;

namespace QuadeRex
{
	/// <summary>
	/// Background music player. Nothing is streamed here: playing and stopping are printed, as
	/// UIManager prints sounds. Music starts when the player's music setting is on, and follows the
	/// AudioManager music hooks and the settings toggle.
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
		}

		void OnDisable()
		{
			AudioManager.PlayMusic -= OnPlayMusicHook;
			AudioManager.StopMusic -= StopMusic;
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
