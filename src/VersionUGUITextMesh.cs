/*
 * Writes Application.version into the attached TextMesh Pro label every time the component is
 * enabled. Text is the format string, and the version is passed as argument {0}.
 */
using UnityEngine;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class VersionUGUITextMesh : MonoBehaviour 
{
	[SerializeField]
	private string Text = "Copyright ValdeFen, Inc. 2016. All Rights Reserved. version {0:N2}";

	private TMPro.TextMeshProUGUI textMesh;

	void OnEnable()
	{
		if(textMesh == null)
		{
			textMesh = GetComponent<TMPro.TextMeshProUGUI>();
		}
		if(textMesh != null)
		{
			textMesh.text = string.Format(Text, Application.version);
		}	
	}
}
