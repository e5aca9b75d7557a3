using UnityEngine;

public class WebGLAudioLoop : MonoBehaviour {
	
	void Awake () {
	#if UNITY_EDITOR
		//If we are in the editor, destroy anything but the base Audio Preloader. We use this class to save imports in the editor.
		if(transform.GetSiblingIndex() != 0)
		{
			Destroy(gameObject);
		}
	#endif

	}
}
