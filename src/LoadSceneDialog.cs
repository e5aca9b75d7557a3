/*
 * Loads the scene named in sceneName whenever LoadSerializedScene is called, for example from a
 * button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneDialog : MonoBehaviour
{
    [SerializeField]
    private string sceneName;

    public void LoadSerializedScene()
    {
        SceneManager.LoadScene(sceneName);
    }
}
