/*
 * Opens a configured web address, using URL_ANDROID instead of URL whenever it is set.
 */
using UnityEngine;

public class URLOpener : MonoBehaviour {
	[SerializeField]
	private string URL, URL_IOS, URL_ANDROID;

	public void OpenURL () {
		if(!string.IsNullOrEmpty(URL_ANDROID))
			URL = URL_ANDROID;
		Application.OpenURL(URL);
	}
}
