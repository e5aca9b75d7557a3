/*
 * Loads SceneName only when Load is called, and does nothing if the name is null or empty. Start
 * itself is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadSceneOnStart : MonoBehaviour {
    [SerializeField]
    public string SceneName;

	void Start () {
    }
    public void Load()
    {
        if (SceneName != null && SceneName != "")
        {
            SceneManager.LoadScene(SceneName);
        }
    }
}
