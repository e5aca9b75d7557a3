/*
 * Sets the attached TextMesh Pro label once at Start to "Version " followed by
 * Application.version.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]

public class VersionTMPUGUI : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
		GetComponent<TMPro.TextMeshProUGUI>().SetText(string.Format("Version {0}",Application.version));
	}
}
