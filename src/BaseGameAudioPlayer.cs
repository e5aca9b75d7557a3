/*
 * Switches music by scene. When the table scene (Gameplay) loads, it invokes the StopMusic hook. When
 * the lobby (MainMenu) loads, it starts Music through AudioManager.PlayMusic after a short delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseGameAudioPlayer : MonoBehaviour
{
    [SerializeField]
    private AudioClip Music;

    [SerializeField]
    private AudioClip UIButtonNoise;

    void OnEnable()
    {
        SceneManager.sceneLoaded += SceneLoaded;
    }
    void OnDisable()
    {
        SceneManager.sceneLoaded -= SceneLoaded;
    }
    void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
       
        if (scene.name == "Gameplay")
        {
            if(AudioManager.StopMusic != null)
            {
                AudioManager.StopMusic();
            }            
        }
        else if (scene.name == "MainMenu")
        {
            // The 0.4 second wait is a coroutine on this component, so the music starts only if
            // this object is still active when the delay ends.
            StartCoroutine(StartMusicAfterDelay(0.4f));
        }

       
    }
    IEnumerator StartMusicAfterDelay(float sec)
    {
        yield return new WaitForSeconds(sec);
        AudioManager.PlayMusic(Music);
    }
    private void PlayButtonSFX()
    {
        AudioManager.PlaySoundEffect(UIButtonNoise);
    }
}
