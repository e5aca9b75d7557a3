/*
 * Plays the assigned clip through the PlaySoundEffect hook, and does nothing when no handler is
 * subscribed.
 */
using UnityEngine;

public class PlaySFX : MonoBehaviour {

	[SerializeField]
	private AudioClip Sound;

	public void PlaySound () {
        if (AudioManager.PlaySoundEffect != null)
        {
            AudioManager.PlaySoundEffect(Sound);
        }		
	}
}
